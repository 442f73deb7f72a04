/*
 * Runs a memory card round: logging in starts the timer, which advances each frame while
 * timeStarted is set. UpdateUi shows score, pairs and attempts, then checks whether the pair count
 * has reached the active level's goal, which stops the timer and music and shows the winner panel.
 * Replaying or returning to the menu appends a result to executionJson's list, and only the menu
 * path asks executionJson to save.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameManager : MonoBehaviour
{
    [Header("REFERENCES")]
    [SerializeField] ExecutionJson executionJson;
    [SerializeField] CreateCards createCards;

    [Header("OBJECTS")]
    [SerializeField] GameObject pnlLogin;
    [SerializeField] GameObject pnlGame;
    [SerializeField] GameObject pnlWinner;

    [Header("UI")]
    [SerializeField] TMP_InputField inputNamePlayer;
    [SerializeField] TMP_Text txtName;
    [SerializeField] TMP_Text txtTime; // Referencia al texto de TextMeshPro
    [SerializeField] TMP_Text txtScore;
    [SerializeField] TMP_Text txtPairs;
    [SerializeField] TMP_Text txtAttempts;

    [Header("VALUES")]
    public float timeGame = 0f; // Tiempo transcurrido
    public int scoreP; // Puntaje
    public int pairsCards; // Pares del juego
    public int attemptsP;

    [Header("SFX")]

    public AudioSource background;
    public AudioClip sfxWinner;

    [Header("VALIDATIONS")]
    private bool timeStarted; // Variable que controla si el tiempo está corriendo

    public static GameManager Instance { get; private set; }

    void Awake(){

    // A second manager destroys only its own component and leaves the registered Instance in
    // place.
    if(Instance != null && Instance != this){

    Destroy(this);

    }
    else{
    Instance = this;
    }
    }

    void Update()
    {
        if (timeStarted)
        {
            StartTime();
            // Incrementar el tiempo transcurrido por cada frame
           
        }
    }

    public void LoginUser(){

    pnlGame.SetActive(true);
    pnlLogin.SetActive(false);
    txtName.text = inputNamePlayer.text;
    ResetValues();
    // Card rebuilding is called by method name after 0.1 seconds, so renaming Loguin would stop it
    // from being found.
    Invoke("Loguin", 0.1f);

    }

    public void Loguin()
    {

    createCards.Reiniciar();
      
    }

    public void ReloadGame()
    {
    // The result is recorded before ResetValues so the finished round's values, not zeros, are
    // stored.
    RegistrarResultado();
    pnlWinner.SetActive(false);
    background.Play();
    ResetValues();
    }

    public void ResetValues()
    {
    timeGame = 0f;
    timeStarted = true;
    scoreP = 0;
    pairsCards = 0;
    attemptsP = 0;

    UpdateUi();

    }

    public void BackMenu()
    {
    // The result is recorded while inputNamePlayer still holds the name, which is cleared below,
    // and before saving so the save includes it.
    RegistrarResultado();
    executionJson.GuardarDatosJuego();

    background.Play();
    inputNamePlayer.text = "";
    timeStarted = false;
    pnlGame.SetActive(false);
    pnlLogin.SetActive(true);
    pnlWinner.SetActive(false);
    }

    public void UpdateUi()
    {
    // Only whole seconds are shown, e.g. 125.7 becomes 125 and displays as 02:05.
    var timeInSeconds = Mathf.FloorToInt(timeGame);
    txtTime.text = "Time: " + FormatearTiempo(timeInSeconds);
    txtScore.text = "Score: " + scoreP.ToString();
    txtPairs.text = "Pairs: " + pairsCards.ToString();
    txtAttempts.text = "Attempts: " + attemptsP.ToString();

    // Every UI refresh can end the round, so code that changes pairsCards should call UpdateUi
    // afterwards.
    CheckPairs();
    
    }

    string FormatearTiempo(int tiempoSegundos)
    {
    int minutos = tiempoSegundos / 60;
    int segundos = tiempoSegundos % 60;
    return string.Format("{0:00}:{1:00}", minutos, segundos);
    }

    public void CheckPairs()
    {
    // Goals are strict: easy ends on the sixth pair, medium on the eighth and hard on the tenth.
    // If no level flag is set, the round never ends here.
    if(createCards.nivelFacilAct && pairsCards > 5)
    {
        FinPartidaNivel();
    }
    else if (createCards.nivelMedioAct && pairsCards > 7)
    {
        FinPartidaNivel();
    }
    else if(createCards.nivelDificilAct && pairsCards > 9)
    {
        FinPartidaNivel();
    }
    }

    public void FinPartidaNivel()
    {
    timeStarted = false;
    background.Stop();
    AudioManager.Instance.PlayAudios(sfxWinner);

    pnlWinner.SetActive(true);

    }

    public void StartTime()
    {
     // Contar el tiempo si el temporizador está corriendo
    timeGame += Time.deltaTime; 

    // Actualizar el texto del temporizador
    // Calcular la parte de los minutos y segundos
    var minutes = Mathf.FloorToInt(timeGame / 60F);  // Convertir a minutos
    var seconds = Mathf.FloorToInt(timeGame % 60F);  // Calcular segundos

    // Mostrar el tiempo en formato "MM:SS" con dos cifras
    string formattedTime = string.Format("{0:00}:{1:00}", minutes, seconds);
    txtTime.text = "Time: " + formattedTime;
   
    }

    public void RegistrarResultado()
    {
        if(executionJson.results != null)
        {
        Results newResult = new Results{

        namePlayer = inputNamePlayer.text,
        attempts = attemptsP,
        timeGame = Mathf.RoundToInt(timeGame),
        pairs = pairsCards,
        score = scoreP
        };

        executionJson.results.Add(newResult);


        }
    }

    

    public void ExitGame()
    {
    Application.Quit();
    }
}
