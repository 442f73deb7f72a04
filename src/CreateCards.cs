/*
 * Builds, shuffles and scores a memory-card board. Crear instantiates ancho×alto cards row by row,
 * gives each two consecutive cards the same front image and number, saves their grid blocks to
 * JSON, and shuffles their positions a second later. Cards call HacerClick on each reveal; every
 * second reveal is compared with the first, updating score, pairs and attempts on GameManager. The
 * level methods only set the grid size, which takes effect on the next Crear or Reiniciar.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CreateCards : MonoBehaviour
{
    [Header("DATA")]
    public ExecutionJson executionJson;

    [Header("REFERENCE CARD")]
    public Transform parent;
    public GameObject cartaPrefab;

    [Header("ROWS AND COLUMNS - GRILL")]
    public GridLayoutGroup gridCartas;
    public int ancho;
    public int alto;

    [Header("VALIDATIONS")]
    public bool nivelFacilAct;
    public bool nivelMedioAct;
    public bool nivelDificilAct;

    [Header("OBJECTS")]
    public List<GameObject> cartas = new List<GameObject>();

    [Header("CARDS FRONT")]
    public Sprite[] imgs;

    [Header("REFERENCE PAIRS")]
    public CardSingle cartaMostrada;
    public bool sePuedeMostrar = true;

    [Header("SFX")]
    public AudioClip sfxAcierto;
    public AudioClip sfxError;

    public void Reiniciar()
    {

        cartas.Clear();

        foreach (var i in GameObject.FindGameObjectsWithTag("Card"))
        {
            Destroy(i);
        }

        GameManager.Instance.attemptsP = 0;
        cartaMostrada = null;
        sePuedeMostrar = true;

        Crear();
    }

    public void Crear()
    {
        int _indexCarta = 0;

        // Numbers run in row-major order: in a 4×3 grid, the card at row 1, column 2 gets 1*4+2 =
        // 6.
        for (int r = 0; r < alto; r++)
        {
            for (int c = 0; c < ancho; c++)
            {
                GameObject nuevaCarta = Instantiate(cartaPrefab, parent);
                cartas.Add(nuevaCarta);
                nuevaCarta.GetComponent<CardSingle>().posCarta = new Vector2(c, r);

                //#zone create data to json
                Blocks blocks = new Blocks
                {
                    R = r,
                    C = c,
                    number = _indexCarta,
                };

                nuevaCarta.GetComponent<CardSingle>().blockData = blocks;
                _indexCarta++;
            }
        }

        // Only the three level sizes get a tuned cell size; any other size keeps the grid's
        // current one.
        if (ancho == 4 && alto == 3)
        {
            gridCartas.cellSize = new Vector2(200f, 250f);
        }
        else if (ancho == 4 && alto == 4)
        {
            gridCartas.cellSize = new Vector2(190f, 200f);
        }
        else if (ancho == 4 && alto == 5)
        {
            gridCartas.cellSize = new Vector2(170f, 200f);
        }

        AsignarTexturas();
        // Barajar swaps positions only, never blockData, so the blocks saved below keep each
        // card's row and column from creation.
        Invoke(nameof(Barajar), 1f);

        //#zone send data to json
        executionJson.SaveBlocks(cartas.Select(c => c.GetComponent<CardSingle>()).ToList());
    }

    public void NivelFácil()
    {
        ancho = 4;
        alto = 3;
        nivelFacilAct = true;
        nivelMedioAct = false;
        nivelDificilAct = false;
    }

    public void NivelMedio()
    {
        ancho = 4;
        alto = 4;
        nivelFacilAct = false;
        nivelMedioAct = true;
        nivelDificilAct = false;
    }

    public void NivelDificil()
    {
        ancho = 4;
        alto = 5;
        nivelFacilAct = false;
        nivelMedioAct = false;
        nivelDificilAct = true;
    }

    public void AsignarTexturas()
    {
        for (int i = 0; i < cartas.Count; i++)
        {
            //#Recuerden que se almacenan de 2 en 2 
            cartas[i].GetComponent<CardSingle>().AsignarTextura(imgs[i / 2]);
            cartas[i].GetComponent<CardSingle>().numCarta = i / 2;
        }
    }

    public void Barajar()
    {
        // Fisher–Yates shuffle: each slot a swaps with a random slot from a to the end (the int
        // Random.Range excludes the max), so every card can land anywhere; i equal to a leaves the
        // card in place.
        for (int a = 0, i; a < cartas.Count; a++)
        {
            i = Random.Range(a, cartas.Count);

            //Intercambiar
            Vector2 prevPosition = cartas[a].GetComponent<RectTransform>().anchoredPosition;
            cartas[a].GetComponent<RectTransform>().anchoredPosition = cartas[i].GetComponent<RectTransform>().anchoredPosition;
            cartas[i].GetComponent<RectTransform>().anchoredPosition = prevPosition;

            //Intercambiar posicion
            Vector2 prevPosCarta = cartas[a].GetComponent<CardSingle>().posCarta;
            cartas[a].GetComponent<CardSingle>().posCarta = cartas[i].GetComponent<CardSingle>().posCarta;
            cartas[i].GetComponent<CardSingle>().posCarta = prevPosCarta;
        }
    }

    public void HacerClick(CardSingle _cartaClick)
    {
        // The first reveal of a pair is only remembered; the comparison happens on the next
        // reveal.
        if (cartaMostrada == null)
        {
            cartaMostrada = _cartaClick;
        }
        else
        {
            //Comparar
            if (CompararCartas(_cartaClick.gameObject, cartaMostrada.gameObject))
            {
                Debug.Log("Pareja!");
                GameManager.Instance.scoreP += 20;
                GameManager.Instance.pairsCards++;
            }
            else
            {
                // Both cards return to their backs after their timeDelay; until then no card can
                // be revealed.
                _cartaClick.OcultarCarta();
                cartaMostrada.OcultarCarta();
                GameManager.Instance.scoreP -= 10;
                // Score is floored at zero: 5 minus 10 gives -5, which is stored as 0.
                if (GameManager.Instance.scoreP < 0)
                {
                    GameManager.Instance.scoreP = 0;
                }
            }

            // An attempt counts each completed pair of reveals, matched or not.
            cartaMostrada = null;
            GameManager.Instance.attemptsP++;
        }

        GameManager.Instance.UpdateUi();
    }

    public bool CompararCartas(GameObject carta1, GameObject carta2)
    {
        // Cards match when they share numCarta, the image index given by AsignarTexturas.
        if (carta1.GetComponent<CardSingle>().numCarta == carta2.GetComponent<CardSingle>().numCarta)
        {
            carta1.GetComponent<CardSingle>().vfx.Play();
            carta2.GetComponent<CardSingle>().vfx.Play();

            //#ZONE SFX
            AudioManager.Instance.PlayAudios(sfxAcierto);

            return true;
        }
        else
        {
            AudioManager.Instance.PlayAudios(sfxError);

            Debug.Log("No son pareja");
            return false;
        }
    }
}
