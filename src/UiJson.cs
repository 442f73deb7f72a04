/*
 * Shows the first saved game result on five text fields. On Start, it seeds results.json in
 * persistentDataPath from the StreamingAssets copy when none exists, then reads and displays it.
 */
using System.IO;
using TMPro;
using UnityEngine;

public class UiJson : MonoBehaviour
{
    private string jsonFilePath;

    [Header("Jugador 1")]
    public TMP_Text playerNameText1;
    public TMP_Text attemptsText1;
    public TMP_Text timeText1;
    public TMP_Text pairsText1;
    public TMP_Text scoreText1;

    GameData gameData;

    void Start()
    {

        jsonFilePath = Path.Combine(Application.persistentDataPath, "results.json");

        if (!File.Exists(jsonFilePath))
        {
            File.Copy(Path.Combine(Application.streamingAssetsPath, "results.json"), jsonFilePath);
        }

        CargarDatos();
        MostrarResultado();
    }

    public void MostrarResultado()
    {
        // Rereads the file each time, so calls made after ExecutionJson saves show the new data.
        CargarDatos();

        // Only entry 0 is shown, so the file must hold at least one result.
        playerNameText1.text = "Name: " + gameData.results[0].namePlayer;
        attemptsText1.text = "Attempts: " + gameData.results[0].attempts;
        timeText1.text = "Time Game: " + gameData.results[0].timeGame;
        pairsText1.text = "Pairs: " + gameData.results[0].pairs;
        scoreText1.text = "Score: " + gameData.results[0].score;
    }

    private void CargarDatos()
    {
        using (StreamReader sr = new StreamReader(jsonFilePath))
        {
            string json = sr.ReadToEnd();
            gameData = JsonUtility.FromJson<GameData>(json);
        }
    }

}
