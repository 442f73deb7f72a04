/*
 * Builds a whole game per test and drives it through Game.Command, direct card clicks and
 * SceneRunner.Run. It then checks the board, scoring, panels, printed sounds and the JSON files
 * written. xUnit makes a new instance for each test, so each test gets its own temporary folder as
 * persistentDataPath, and Dispose deletes it. Output captures what an action writes to the
 * console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    readonly Game game;

    public GameTests()
    {
        // This is set before Build, so every results file this game reads or writes lands in this
        // test's folder.
        Application.persistentDataPath = folder;
        game = Game.Build();
    }

    public void Dispose() => Directory.Delete(folder, true);

    void Login(string level = "easy")
    {
        game.Command(level);
        game.Command("login Ana");
        // About 1.5 s of play passes here, which is why the first test expects timeGame above 1.
        SceneRunner.Run(1.5f);
    }

    /// <summary>
    /// Unlike Game.Cards, this includes cards that are hidden, in dealing order.
    /// </summary>
    CardSingle[] Cards => game.createCards.cartas.Select(c => c.GetComponent<CardSingle>()).ToArray();

    /// <summary>
    /// numCarta is the face; which picks the first (0) or second (1) card of that pair.
    /// </summary>
    CardSingle Card(int face, int which = 0) => Cards.Where(c => c.numCarta == face).ElementAt(which);

    static string Shown(CardSingle card) => card.GetComponent<Image>().sprite.name;

    void Match(int face)
    {
        Card(face).OnMouseDown();
        Card(face, 1).OnMouseDown();
    }

    Results[] Saved() => JsonUtility.FromJson<GameData>(File.ReadAllText(Path.Combine(folder, "results.json"))).results;

    static string Output(Action act)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        act();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void LoginDealsTheLevelsBoardFaceDownInPairsAndStartsTheClock()
    {
        foreach (var (level, count, cell) in new[] { ("easy", 12, "(200.00, 250.00)"), ("medium", 16, "(190.00, 200.00)"), ("hard", 20, "(170.00, 200.00)") })
        {
            Login(level);
            Assert.Equal(count, Cards.Length);
            Assert.All(Cards, c => Assert.Equal("back", Shown(c)));
            // Grouping by front sprite must give exactly two cards per face.
            Assert.All(Cards.GroupBy(c => c.texturaFrontal), pair => Assert.Equal(2, pair.Count()));
            Assert.Equal(cell, game.createCards.gridCartas.cellSize.ToString());
            Assert.True(game.gameManager.timeGame > 1f);
        }
    }

    [Fact]
    public void MatchedPairScoresCountsAndStaysFaceUp()
    {
        Login();
        Assert.Contains("[sound] acierto", Output(() => Match(0)));
        // One match is worth 20 points, one pair and one attempt.
        Assert.Equal((20, 1, 1), (game.gameManager.scoreP, game.gameManager.pairsCards, game.gameManager.attemptsP));
        Assert.True(Card(0).vfx.isPlaying && Card(0, 1).vfx.isPlaying);
        SceneRunner.Run(2f);
        Assert.Equal("A", Shown(Card(0)));
        Assert.Equal("A", Shown(Card(0, 1)));
    }

    [Fact]
    public void MissCostsTenFlooredAtZeroAndFlipsBackAfterTheDelay()
    {
        Login();
        Match(0);
        // Each miss costs 10 but never goes below zero: 20 becomes 10, then 0, then stays 0.
        foreach (int score in new[] { 10, 0, 0 })
        {
            Card(1).OnMouseDown();
            Card(2).OnMouseDown();
            Assert.Equal(score, game.gameManager.scoreP);
            // A third click while two cards are still up is ignored: card 3 stays face down and
            // card 2 still shows C.
            Card(3).OnMouseDown();
            Assert.Equal("back", Shown(Card(3)));
            Assert.Equal("C", Shown(Card(2)));
            // 1.1 s is just past the one-second timeDelay that Build gives the prefab.
            SceneRunner.Run(1.1f);
            Assert.Equal("back", Shown(Card(1)));
            Assert.Equal("back", Shown(Card(2)));
        }
        // One match plus three misses makes 4 attempts.
        Assert.Equal(4, game.gameManager.attemptsP);
    }

    [Fact]
    public void LastPairStopsClockAndMusicAndShowsWinner()
    {
        Login();
        for (int face = 0; face < 5; face++)
        {
            Match(face);
        }
        Assert.False(game.panels[2].activeSelf);
        // Easy deals 12 cards, so face 5 is the sixth and last pair; the clock must then stay
        // still for a second.
        Match(5);
        float time = game.gameManager.timeGame;
        SceneRunner.Run(1f);
        Assert.Equal(time, game.gameManager.timeGame);
        Assert.False(game.background.isPlaying);
        Assert.True(game.panels[2].activeSelf);
    }

    [Fact]
    public void BackToMenuRecordsAndSavesTheRoundAndTheResultsViewShowsIt()
    {
        Login();
        Match(0);
        SceneRunner.Run(1.1f);
        game.Command("menu");
        Assert.Equal("", game.inputName.text);
        Assert.True(game.panels[0].activeSelf && !game.panels[1].activeSelf && game.background.isPlaying);
        var saved = Saved().Single();
        // About 2.6 s of play (1.5 s at login plus 1.1 s) is expected to be saved as the whole
        // number 3.
        Assert.Equal(("Ana", 1, 3, 1, 20), (saved.namePlayer, saved.attempts, saved.timeGame, saved.pairs, saved.score));
        game.Command("results");
        Assert.Equal("Name: Ana", game.uiJson.playerNameText1.text);
        Assert.Equal("Time Game: 3", game.uiJson.timeText1.text);
        Assert.Equal("Score: 20", game.uiJson.scoreText1.text);
        // A new scene keeps the same persistentDataPath, so Bea's round is added to the file after
        // Ana's.
        Game next = Game.Build();
        next.Command("login Bea");
        next.Command("menu");
        Assert.Equal(new[] { "Ana", "Bea" }, Saved().Select(r => r.namePlayer));
    }

    [Fact]
    public void PlayAgainRecordsTheRoundResetsTheValuesAndDealsAgain()
    {
        Login();
        Match(0);
        game.Command("again");
        Assert.Equal(20, game.executionJson.results.Single().score);
        Assert.Equal((0, 0, 0, 0f), (game.gameManager.scoreP, game.gameManager.pairsCards, game.gameManager.attemptsP, game.gameManager.timeGame));
        // The tag search sees only active cards, so 12 means the old deal is out of play and a
        // fresh one was dealt.
        Assert.Equal(12, GameObject.FindGameObjectsWithTag("Card").Length);
    }

    [Fact]
    public void ClockReadsMinutesAndSeconds()
    {
        Login();
        // 1.5 s plus 124.2 s is 125.7 s, which shows as 02:05, so the clock drops the part of a
        // second.
        SceneRunner.Run(124.2f);
        Assert.Equal("Time: 02:05", game.hud[1].text);
    }

    [Fact]
    public void SoundButtonsPlayTheirClips()
    {
        string heard = Output(() =>
        {
            game.Command("cursor");
            game.Command("select");
        });
        // Removing \r lets the check pass with either line ending.
        Assert.Equal("[sound] cursor\n[sound] select\n", heard.Replace("\r", ""));
    }

    [Fact]
    public void ExitRaisesQuitting()
    {
        bool quit = false;
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        game.Command("exit");
        // The handler is removed so the static event does not keep this test's closure for later
        // tests.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void CreatingABoardWritesItsBlocksInTheOrderDealt()
    {
        Login();
        var blocks = JsonUtility.FromJson<BlockData>(File.ReadAllText(Path.Combine(Application.dataPath, "blocks.json"))).blocks;
        Assert.Equal(12, blocks.Length);
        // Blocks come in dealing order with four columns: block 5 is row 1, column 1.
        Assert.All(Enumerable.Range(0, 12), i => Assert.Equal((i / 4, i % 4, i), (blocks[i].R, blocks[i].C, blocks[i].number)));
    }

    [Fact]
    public void AFreshFolderIsSeededFromTheShippedFileAndAMissingFileIsOnlyLogged()
    {
        // Before any play, the results view shows the empty name and zero score read from the
        // seeded file.
        Assert.Equal("Name: ", game.uiJson.playerNameText1.text);
        Assert.Equal("Score: 0", game.uiJson.scoreText1.text);
        Assert.Contains("GameData", Output(game.executionJson.CargarDatosJuego));
        File.Delete(Path.Combine(folder, "results.json"));
        // Once the file is deleted, loading only writes a message and does not throw.
        Assert.Contains("El archivo no existe", Output(game.executionJson.CargarDatosJuego));
    }
}
