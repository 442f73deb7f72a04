/*
 * Reads and writes two JSON files with Unity's JsonUtility: the card grid layout in blocks.json
 * and the list of game results in results.json. Arrays sit inside wrapper classes because
 * JsonUtility serializes objects, not bare arrays. On Start, the results file is loaded into the
 * results list, then the blocks file is loaded; each save overwrites its whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[Serializable]
public class Blocks
{
    public int R;
    public int C;
    public int number;
}

[Serializable]
public class BlockData
{
    public Blocks[] blocks;
}

[Serializable]
public class Results
{
    public string namePlayer;
    public int attempts;
    public int timeGame;
    public int pairs;
    public int score;
}

[Serializable]
public class GameData
{
    public Results[] results;
}

public class ExecutionJson : MonoBehaviour
{
    [Header("VALUES BLOCKS")]
    public string jsonFileBlocks;
    /// <summary>
    /// Replaced wholesale by each load; it starts empty when no file exists.
    /// </summary>
    BlockData fileBlocks = new BlockData();

    [Header("VALUES RESULTS")]
    public string jsonFileGame;
    GameData fileResults = new GameData();

    public List<Results> results;

    private void Awake()
    {
        // results.json sits under persistentDataPath, where UiJson reads it; blocks.json stays
        // under Application.dataPath.
        jsonFileBlocks = Application.dataPath + "/blocks.json";
        jsonFileGame = Application.persistentDataPath + "/results.json";
    }

    void Start()
    {
        //#Zone Read info
        CargarDatosJuego();
        CargarDatosBlocks();
    }

    //#Zone Read
    public void CargarDatosBlocks()
    {
        // A missing file only logs, leaving the previous data in place.
        if (File.Exists(jsonFileBlocks))
        {
            string json = System.IO.File.ReadAllText(jsonFileBlocks);
            fileBlocks = JsonUtility.FromJson<BlockData>(json);

            Debug.Log(fileBlocks);
            Debug.Log("Datos cargados");
        }
        else
        {
            Debug.Log("El archivo no existe");
        }
    }

    public void CargarDatosJuego()
    {
        if (File.Exists(jsonFileGame))
        {
            string json = File.ReadAllText(jsonFileGame);
            fileResults = JsonUtility.FromJson<GameData>(json);
            // Appends to results, so calling this again adds the file's entries a second time.
            results.AddRange(fileResults.results);

            Debug.Log(fileResults);
            Debug.Log("Datos cargados");
        }
        else
        {
            Debug.Log("El archivo no existe");
        }
    }

    public void SaveBlocks(List<CardSingle> cards)
    {
        List<Blocks> blocks = new List<Blocks>();

        foreach (CardSingle card in cards)
        {
            // Stored in list order, which CreateCards passes in creation order.
            blocks.Add(card.blockData);
        }
        string json = JsonUtility.ToJson(new BlockData { blocks = blocks.ToArray() });

        File.WriteAllText(jsonFileBlocks, json);

        Debug.Log("Datos de blocks guardados");
    }

    public void GuardarDatosJuego()
    {
        // Writes the whole in-memory list, including entries read at Start.
        string json = JsonUtility.ToJson(new GameData { results = results.ToArray() });

        File.WriteAllText(jsonFileGame, json);

        Debug.Log("Archivo de juego guardado");
    }
}
