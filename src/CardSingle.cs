/*
 * A memory card that shows its front sprite when clicked and reports the reveal to the CreateCards
 * object, which pairs it with the previous reveal. Hiding is delayed by timeDelay, and during that
 * delay the shared sePuedeMostrar flag stops any card from being revealed. Each card hides itself
 * on Start, so a new board is locked for timeDelay.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSingle : MonoBehaviour
{

    [Header ("DATA")]
    public Blocks blockData;

    [Header("REFERENCES")]
    public int numCarta;
    public Vector2 posCarta;
    public float timeDelay;
    public GameObject crearCasillas;

    [Header("VALIDATIONS")]
    public bool mostrando;

    [Header ("UI")]
    public Sprite texturaFrontal;
    public Sprite texturaReverso;

    [Header("VFX")]
    public ParticleSystem vfx;

    private void Awake()
    {
        crearCasillas = GameObject.Find("CreateCards");
    }

    private void Start()
    {
        OcultarCarta();
    }

    public void OnMouseDown()
    {
        Debug.Log(numCarta.ToString());
        MostrarCarta();
    }

    public void AsignarTextura(Sprite _textura)
    {
        texturaFrontal = _textura;
    }

    public void MostrarCarta()
    {
        if (!mostrando && crearCasillas.GetComponent<CreateCards>().sePuedeMostrar)
        {
            mostrando = true;
            // The reveal is reported before the front is shown; on a mismatch this call has
            // already scheduled the hide.
            crearCasillas.GetComponent<CreateCards>().HacerClick(this);

            GetComponent<Image>().sprite = texturaFrontal;
        }
    }

    public void OcultarCarta()
    {
        Invoke(nameof(Ocultar), timeDelay);
        crearCasillas.GetComponent<CreateCards>().sePuedeMostrar = false;
    }

    public void Ocultar()
    {
        GetComponent<Image>().sprite = texturaReverso;
        mostrando = false;
        crearCasillas.GetComponent<CreateCards>().sePuedeMostrar = true;
    }
}
