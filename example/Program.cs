// The start: does the engine's part for the memory card game. It builds the game's scene in code, as
// the engine would load it, then plays it from commands typed one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds what Build wires up so that Command and Print can reach it. Every field except effects and
/// showResults is set once in Build. Cards are reached through createCards, and effect objects pile
/// up in effects.
/// </summary>
public class Game
{
    public GameManager gameManager;
    public CreateCards createCards;
    public ExecutionJson executionJson;
    public UiJson uiJson;
    public SoundButton soundButton;
    public TMP_InputField inputName;
    public TMP_Text[] hud;
    public GameObject[] panels;
    public AudioSource background;
    public Sprite back;
    public List<GameObject> effects = new List<GameObject>();
    /// <summary>
    /// Set only by the results command and never cleared, so every later Print also writes the five
    /// results texts.
    /// </summary>
    bool showResults;

    // Sets serialized fields, private ones included, the way the engine's loader does.
    static T Set<T>(T target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields)
        {
            // GetField gives null for a name that matches no instance field of the target's type,
            // so a misspelt name throws a NullReferenceException here instead of being skipped.
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
        // Returning the target lets Build nest Add inside Set and keep the component in one
        // expression.
        return target;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        // A null parent leaves the object at the top level, where only its own active flag decides
        // whether it runs.
        go.transform.parent = parent?.transform;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// A clip carries only a name, which the stub's PlayOneShot prints as "[sound] name"; the tests
    /// look for exactly that text.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    /// <summary>Builds the game's scene on a fresh scene and runs its first frame.</summary>
    public static Game Build()
    {
        // Build is called again by the tests, so the previous scene's objects are destroyed and
        // the clock set back to frame 0 before anything is made.
        SceneRunner.NewScene();
        var g = new Game { back = new Sprite { name = "back" } };
        var audio = new GameObject("AudioManager");
        Set(audio.AddComponent<AudioManager>(), ("sfx", audio.AddComponent<AudioSource>()));

        // The order is relied on: 0 is login, 1 is game, 2 is winner, both here and in Print. Only
        // the login panel starts active.
        g.panels = new[] { new GameObject("pnlLogin"), new GameObject("pnlGame"), new GameObject("pnlWinner") };
        g.panels[1].SetActive(false);
        g.panels[2].SetActive(false);
        // The grid sits under pnlGame, so the cards dealt into it are active only while the game
        // panel is.
        var grid = Add<GridLayoutGroup>("Grid", g.panels[1]);
        g.inputName = Add<TMP_InputField>("inputNamePlayer", g.panels[0]);
        // Each object name matches a GameManager field, and the loop further down uses that name
        // to set it. hud[1] is the clock.
        g.hud = new[] { "txtName", "txtTime", "txtScore", "txtPairs", "txtAttempts" }.Select(n => Add<TMP_Text>(n, g.panels[1])).ToArray();
        g.background = Add<AudioSource>("Music");
        // Music plays from the start; the tests expect it stopped by the last pair and playing
        // again after menu.
        g.background.Play();

        // The card prefab, kept under an inactive object so that it is not in play.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The tag lets FindGameObjectsWithTag count the dealt copies of this prefab.
        var card = new GameObject("Card") { tag = "Card" };
        card.transform.parent = prefabs.transform;
        card.AddComponent<RectTransform>();
        card.AddComponent<Image>().sprite = g.back;
        // The vfx system is a child of the prefab, so Instantiate points each copy's vfx at that
        // copy's own child.
        Set(card.AddComponent<CardSingle>(), ("timeDelay", 1f), ("texturaReverso", g.back), ("vfx", Add<ParticleSystem>("Vfx", card)));

        g.executionJson = Set(Add<ExecutionJson>("ExecutionJson"), ("results", new List<Results>()));
        g.createCards = Set(Add<CreateCards>("CreateCards"), ("executionJson", g.executionJson), ("gridCartas", grid), ("parent", grid.transform),
            ("cartaPrefab", card), ("imgs", "ABCDEFGHIJ".Select(c => new Sprite { name = c.ToString() }).ToArray()),
            ("sfxAcierto", Clip("acierto")), ("sfxError", Clip("error")));
        g.gameManager = Set(Add<GameManager>("GameManager"), ("executionJson", g.executionJson), ("createCards", g.createCards),
            ("pnlLogin", g.panels[0]), ("pnlGame", g.panels[1]), ("pnlWinner", g.panels[2]), ("inputNamePlayer", g.inputName),
            ("background", g.background), ("sfxWinner", Clip("winner")));
        foreach (var text in g.hud)
        {
            // Sets the GameManager field whose name is the text object's name, for example
            // txtTime.
            Set(g.gameManager, (text.gameObject.name, text));
        }
        g.uiJson = Add<UiJson>("UiJson");
        // These texts are top-level objects, so they stay active whichever panel is showing.
        foreach (var field in new[] { "playerNameText1", "attemptsText1", "timeText1", "pairsText1", "scoreText1" })
        {
            Set(g.uiJson, (field, Add<TMP_Text>(field)));
        }
        g.soundButton = Set(Add<SoundButton>("SoundButton"), ("cursor", Clip("cursor")), ("select", Clip("select")));
        // One frame of 0.02 s runs Start on every active script after all fields above are set.
        SceneRunner.Run(Time.deltaTime);
        return g;
    }

    /// <summary>Does what the player's control named by the command does.</summary>
    public void Command(string line)
    {
        // Split(' ') keeps empty words, so arguments need single spaces. An empty line gives "",
        // which falls to the help text.
        string[] words = line.Split(' ');
        switch (words[0])
        {
            case "easy": createCards.NivelFácil(); break;
            case "medium": createCards.NivelMedio(); break;
            case "hard": createCards.NivelDificil(); break;
            case "login":
                // "login " is six characters, so "login Ana" sets "Ana". A bare "login" sets an
                // empty name.
                inputName.text = line.Length > 6 ? line.Substring(6) : "";
                gameManager.LoginUser();
                break;
            case "click":
                // The arguments are column then row. int.Parse runs inside the lambda, so on an
                // empty board nothing is parsed and the miss message is printed. A missing
                // argument throws, and Main catches it.
                CardSingle card = Cards().FirstOrDefault(c => c.posCarta.x == int.Parse(words[1]) && c.posCarta.y == int.Parse(words[2]));
                if (card == null)
                {
                    Console.WriteLine("No card stands there.");
                }
                card?.OnMouseDown();
                break;
            // The dot is always the decimal point here. SceneRunner.Run rounds to whole 0.02 s
            // frames, so "wait 1.1" runs 55 frames.
            case "wait": SceneRunner.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "again":
                gameManager.ReloadGame();
                createCards.Reiniciar();
                break;
            case "menu": gameManager.BackMenu(); break;
            case "results":
                showResults = true;
                uiJson.MostrarResultado();
                break;
            case "cursor": soundButton.SoundCursor(); break;
            case "select": soundButton.SoundSelect(); break;
            case "fx": Effects(); break;
            case "exit": gameManager.ExitGame(); break;
            // Any other word, including an empty line, prints the list of commands.
            default: Console.WriteLine("Commands: easy, medium, hard, login NAME, click C R, wait S, again, menu, results, cursor, select, fx, exit"); break;
        }
    }

    /// <summary>
    /// Skips cards that have been destroyed, which compare equal to null in the stub, and cards
    /// whose panel is hidden.
    /// </summary>
    IEnumerable<CardSingle> Cards() => createCards.cartas.Where(c => c != null && c.activeInHierarchy).Select(c => c.GetComponent<CardSingle>());

    // The effects demo, as an effect pack's demo scene holds it.
    void Effects()
    {
        // Each call makes three new objects without removing earlier ones, so repeated fx commands
        // pile them up in effects.
        var effect = new GameObject("Effect");
        effect.AddComponent<ParticleSystem>().Play();
        effect.AddComponent<CFX_AutoStopLoopedEffect>();
        effect.AddComponent<CFX_AutoDestructShuriken>();
        effect.AddComponent<CFX_Demo_Translate>();
        effect.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);
        var spark = new GameObject("Spark");
        spark.AddComponent<CFX_Demo_RandomDir>();
        spark.AddComponent<CFX_Demo_RandomDirectionTranslate>().gravity = true;
        var camera = Add<CFX_Demo_RotateCamera>("Camera");
        // The camera starts 10 units behind the Center object, which is made at the origin, and
        // orbits it.
        camera.transform.position = new Vector3(0, 1, -10);
        camera.rotationCenter = new GameObject("Center").transform;
        effects.AddRange(new[] { effect, spark, camera.gameObject });
    }

    public void Print()
    {
        Console.WriteLine("Panels: " + string.Join(", ", panels.Where(p => p.activeSelf).Select(p => p.name)));
        Console.WriteLine(string.Join(" | ", hud.Select(t => t.text)));
        if (panels[1].activeSelf && Cards().Any())
        {
            Console.WriteLine("Board, cells " + createCards.gridCartas.cellSize + ":");
            // GroupBy keeps the x order inside each group, so each printed row runs by column, and
            // rows are then sorted by y.
            foreach (var row in Cards().OrderBy(c => c.posCarta.x).GroupBy(c => c.posCarta.y).OrderBy(r => r.Key))
            {
                // A card still showing the back sprite prints as "#"; a turned card prints its
                // sprite name, A to J.
                Console.WriteLine("  " + string.Join(" ", row.Select(c => c.GetComponent<Image>().sprite).Select(s => s == back ? "#" : s.name)));
            }
        }
        if (showResults)
        {
            Console.WriteLine(string.Join(" | ", new[] { uiJson.playerNameText1, uiJson.attemptsText1, uiJson.timeText1, uiJson.pairsText1, uiJson.scoreText1 }.Select(t => t.text)));
        }
        // An effect destroyed by its own script compares equal to null and is left out.
        foreach (var fx in effects.Where(e => e != null))
        {
            ParticleSystem particles = fx.GetComponent<ParticleSystem>();
            Console.WriteLine($"{fx.name} at {fx.transform.position}" + (particles == null ? "" : particles.isPlaying ? ", playing" : ", stopped"));
        }
    }

    public static void Main()
    {
        Game game = Build();
        bool quit = false;
        // The exit command raises quitting, which ends the loop after that command's Print.
        Application.quitting += () => quit = true;
        string line;
        // ReadLine gives null at the end of input, which also ends the game.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                game.Command(line.Trim());
            }
            catch (Exception e)
            {
                // An exception from a command is only printed; Print still runs and the next line
                // is read.
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            game.Print();
        }
    }
}
