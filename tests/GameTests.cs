/*
 * Runs a host and two clients, p1 and p2, in one session and switches between their screens with
 * "as". Each test checks that an action on one screen reaches the others. The constructor writes
 * two boards before every test: the finished board Spiel with two categories of two rows, and the
 * unfinished board Offen. The hosted board list therefore has one entry. In hostBoardHolder the
 * children are header 0, Tiere cells 1 and 2, header 3, and Zahlen cells 4 and 5, which is where
 * the numbers passed to Open and to click come from. Helpers such as Punkte and Shown leave the
 * session on the screen they read.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : SceneTest
{
    static readonly string[] everyone = { "host", "p1", "p2" };

    public GameTests()
    {
        // Tiere: 200 plain with picture and a 5 s sound, 300 a list without text; Zahlen: 400 typed answer.
        BoardSaver.SaveBoard(new Board { boardName = "Spiel", finished = true, ready = new bool[4], strafeMultiplier = 0.5f, categorieNames = new[] { "Tiere", "Zahlen" }, rows = 2 });
        Save(0, 0, 200, 0, "Wie viele Beine hat eine Spinne?", "Acht");
        // The list question is saved once by Save without rows, then saved again after its lineup
        // is set.
        Question bild = Save(0, 1, 300, 2, "", "In dieser Reihe");
        bild.lineup = new[] { "Eins", "Zwei" };
        BoardSaver.SaveQuestion(bild);
        Save(1, 0, 400, 1, "Wie hoch ist der Eiffelturm?", "330 m");
        Save(1, 1, 500, 0, "Frage", "Antwort");
        // Q-0-0 is reloaded and saved again with media. Only the first two mediaActive flags are
        // set, and the image and sound buttons asserted later go with these two.
        Question media = BoardSaver.LoadQuestion("Q-0-0");
        media.mediaActive = new[] { true, true, false, false };
        media.image = new Texture2D(800, 400).EncodeToPNG();
        // There are 5 * 8000 samples of silence at 8000 Hz on one channel, which makes a 5 s clip.
        media.audio = WavUtility.FromAudioClip(new AudioClip("ton", new float[5 * 8000], 1, 8000));
        BoardSaver.SaveQuestion(media);
        // Offen is not finished, so it is left out of the host's board list.
        BoardSaver.SaveBoard(new Board { boardName = "Offen", ready = new bool[1], categorieNames = new[] { "Leer" }, rows = 1 });
    }

    /// <summary>
    /// Builds a ready question with all media flags off and saves it. It returns the question so
    /// the caller can change it and save it again.
    /// </summary>
    static Question Save(int categorie, int index, int wert, int type, string frage, string antwort)
    {
        var question = new Question { categorie = categorie, index = index, wert = wert, type = type, question = frage, answer = antwort, ready = true, mediaActive = new bool[4] };
        BoardSaver.SaveQuestion(question);
        return question;
    }

    void Join(string name)
    {
        // Each "join" adds a new client screen. In this class they are named p1, p2 and p3 in
        // order of joining.
        Run("join", "type nameInput " + name, "click SubmitName");
    }

    /// <summary>A host with the board Spiel chosen, and Anna (p1) and Bob (p2) in the game.</summary>
    void Started()
    {
        Run("host");
        Join("Anna");
        Join("Bob");
        Run("as host", "click boardItemHolder 0 Edit", "click StartGame");
    }

    /// <summary>The host opens the cell and shows it to the players.</summary>
    void Open(int item)
    {
        Run("as host", "click hostBoardHolder " + item + " OnClick", "click ShowQuestionPanel");
    }

    void Buzz(string player)
    {
        // Switches back to the host after pressing, so the next clicks run on the host screen.
        Run("as " + player, "click Buzzer", "as host");
    }

    List<int> Punkte(string screen)
    {
        Run("as " + screen);
        // Reads the score list on that screen, in player order, and leaves the session there.
        return Field<List<int>>("playerPunkte");
    }

    bool Shown(string screen, string field)
    {
        Run("as " + screen);
        // A field that is a Component is judged by its GameObject. Otherwise the `as` cast gives
        // null, and the field is read as a GameObject.
        return (Session.Field(session.Manager, field) as Component)?.gameObject.activeSelf ?? Field<GameObject>(field).activeSelf;
    }

    [Fact]
    public void TheHostPicksAFinishedBoardAndThePlayersSeeItsName()
    {
        Run("host");
        // Only Spiel is listed, because Offen is not finished.
        Assert.Equal(1, Field<Transform>("boardItemHolder").childCount);
        Join("Anna");
        Run("as host", "click boardItemHolder 0 Edit");
        // Bob joins after the board was picked and still sees its name, as does Anna, who joined
        // before.
        Join("Bob");
        Assert.Equal("Spiel", Field<TMP_Text>("playerLobbyText").text);
        Run("as p1");
        Assert.Equal("Spiel", Field<TMP_Text>("playerLobbyText").text);
    }

    [Fact]
    public void EveryLobbyListsEachNameOnceAndALateJoinerIsSentBack()
    {
        // p2 submits Bob before p1 submits Anna, so every lobby lists the names in the order they
        // were submitted, not in the order the clients joined.
        Run("host", "join", "join", "type nameInput Bob", "click SubmitName", "as p1", "type nameInput Anna", "click SubmitName");
        foreach (string screen in everyone)
        {
            Run("as " + screen);
            Assert.Equal(new[] { "Bob", "Anna" }, Enumerable.Range(0, Field<Transform>("playerLobbyItemHolder").childCount).Select(i => Item<PlayerItemScript>("playerLobbyItemHolder", i).nameText.text));
        }
        Run("as p1");
        // Anna submitted second and gets ID 1.
        Assert.Equal(1, Field<int>("playerID"));

        // A client joining after StartGame is sent back to the main menu.
        Run("as host", "click boardItemHolder 0 Edit", "click StartGame", "join");
        Assert.Null(session.Manager);
        Assert.Contains("p3 is back in the main menu", output.ToString());
    }

    [Fact]
    public void StartGameBuildsTheBoardForEveryoneAndEndsTheLoadingScreen()
    {
        Started();
        Assert.Equal(6, Field<Transform>("hostBoardHolder").childCount);
        // Host entries carry player indices 0 and 1, for Anna and Bob.
        Assert.Equal(new[] { 0, 1 }, Enumerable.Range(0, 2).Select(i => Item<PlayerItemScript>("playerHostItemHolder", i).playerIndex));
        Run("as p2");
        Assert.Equal("Zahlen", Item<HeaderButtonScript>("playerBoardHolder", 3).nameText.text);
        Assert.Equal("400", Item<BoardButtonScript>("playerBoardHolder", 4).wertTxt.text);
        Assert.Equal(new[] { "Anna", "Bob" }, Enumerable.Range(0, 2).Select(i => Item<PlayerItemScript>("playerItemHolder", i).nameText.text));
        Assert.All(everyone, screen => Assert.False(Shown(screen, "loadingScreen")));
        Assert.True(Shown("p2", "playerPanel"));
        Assert.True(Shown("host", "hostPanel"));
    }

    [Fact]
    public void TheHostOpensAQuestionAndShowsItToThePlayers()
    {
        Started();
        // The cell is opened without ShowQuestionPanel. This list question has empty text, so the
        // question text stays hidden while the rows are shown.
        Run("as host", "click hostBoardHolder 2 OnClick");
        Assert.False(Shown("host", "hostFrageTxt"));
        Assert.Equal(new[] { "Eins", "Zwei" }, Enumerable.Range(0, 2).Select(i => Item<TMP_Text>("hostLineupHolder", i).text));
        Run("click CloseQuestion");

        Open(1);
        Assert.Equal(new[] { "Tiere", "200", "Wie viele Beine hat eine Spinne?", "Acht" }, new[] { "hostCategorieTxt", "hostWertTxt", "hostFrageTxt", "hostAntwortTXT" }.Select(f => Field<TMP_Text>(f).text));
        Assert.True(Shown("host", "hostFrageTxt"));
        // Both buttons show because the first two media flags of Q-0-0 are set.
        Assert.True(Shown("host", "showQuestionImageBtn"));
        Assert.True(Shown("host", "playQuestionSoundBtns"));
        Assert.True(Shown("p1", "questionPanel"));
        Assert.Equal("Tiere", Field<TMP_Text>("categorieTxt").text);
        Assert.True(Shown("p1", "buzzer"));
        // A question of type 0 gets a buzzer and no input field. Its text stays hidden from
        // players until the host reveals it.
        Assert.False(Shown("p1", "inputField"));
        Assert.False(Shown("p1", "frageTxt"));
    }

    [Fact]
    public void RevealsReachThePlayers()
    {
        Started();
        Open(1);
        Run("click ShowQuestionTxt", "click ShowQuestionImage", "click PlayQuestionSound 2", "as p1");
        Assert.Equal("Wie viele Beine hat eine Spinne?", Field<TMP_Text>("frageTxt").text);
        // The 800x400 picture is shown at 1000x500, keeping its 2:1 ratio.
        Assert.Equal(new Vector2(1000, 500), Field<RawImage>("questionImage").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(5f, Assert.Single(Field<AudioSource>("audioSource").Playing()).length);
        // The source has stopped after 2.5 s of waiting, although the clip is 5 s long.
        Run("wait 2,5");
        Assert.Empty(Field<AudioSource>("audioSource").Playing());

        Run("as host", "type customQuestionAudio 3", "click PlayCutomQuestionSound", "click HideQuestionTxt", "click HideImage", "click ShowAnswerTxt");
        Assert.False(Shown("p2", "frageTxt"));
        Assert.False(Shown("p2", "questionImage"));
        Assert.Equal("Acht", Field<TMP_Text>("antwortTXT").text);
        Assert.Single(Field<AudioSource>("audioSource").Playing());
        Run("as host", "click StopAudio", "as p2");
        Assert.Empty(Field<AudioSource>("audioSource").Playing());

        Run("as host", "click CloseQuestion");
        Open(2);
        // The first click runs as host, since Open ends there. Three clicks in all still show only
        // the two rows the question has.
        Run("click ShowNextLineUp", "as host", "click ShowNextLineUp", "click ShowNextLineUp", "as p1");
        Assert.Equal(new[] { "Eins", "Zwei" }, Enumerable.Range(0, Field<Transform>("lineupHolder").childCount).Select(i => Item<TMP_Text>("lineupHolder", i).text));
    }

    [Fact]
    public void IncorrectLocksAndTakesValueTimesMultiplierCorrectAddsTheValueAndShowsTheAnswer()
    {
        Started();
        Open(1);
        // Bob, who is player 1, buzzes first.
        Buzz("p2");
        Assert.True(Shown("host", "decideCorrectness"));
        Run("as p1");
        Assert.Equal(Field<Color>("buzzerPressed"), Item<PlayerItemScript>("playerItemHolder", 1).background.color);
        Run("as host", "click Incorrect");
        // Incorrect takes the value times the multiplier: 200 * 0.5 = 100.
        Assert.Equal(new[] { 0, -100 }, Punkte("p1"));
        Assert.Equal("-100", Item<PlayerItemScript>("playerItemHolder", 1).punkte.text);
        Run("as p2");
        Assert.Equal(Field<Color>("buzzerDeactive"), Field<Image>("buzzer").color);

        // Bob is now locked, so his second buzz brings no decision. Anna's buzz does, and Correct
        // adds the full 200.
        Buzz("p2");
        Assert.False(Shown("host", "decideCorrectness"));
        Buzz("p1");
        Run("click Correct");
        Assert.All(everyone, screen => Assert.Equal(new[] { 200, -100 }, Punkte(screen)));
        Assert.True(Shown("p2", "antwortObj"));
        Assert.Equal("Acht", Field<TMP_Text>("antwortTXT").text);
    }

    [Fact]
    public void KeinAbzugFreesTheBuzzerAndTheHostLocksOnePlayer()
    {
        Started();
        Open(1);
        // Locking player 1 blocks Bob's buzzer before he presses it.
        Run("click playerHostItemHolder 1 LockBuzzer");
        Buzz("p2");
        Assert.False(Shown("host", "decideCorrectness"));
        Buzz("p1");
        // KeinAbzug changes no score and frees the buzzer, so Anna's next buzz goes to the host
        // again.
        Run("click KeinAbzug");
        Assert.Equal(new[] { 0, 0 }, Punkte("host"));
        Buzz("p1");
        Assert.True(Shown("host", "decideCorrectness"));
    }

    [Fact]
    public void ATypedAnswerHasNoBuzzerAndTheHostGivesPointsAfterEndQuestion()
    {
        Started();
        // Cell 4 is the Zahlen question of type 1, which is answered by typing.
        Open(4);
        Assert.True(Shown("p1", "inputField"));
        Assert.False(Shown("p1", "buzzer"));
        // Pressing the hidden buzzer brings no decision for the host.
        Buzz("p1");
        Assert.False(Shown("host", "decideCorrectness"));
        Run("click EndQuestion");
        Assert.True(Item<PlayerItemScript>("playerHostItemHolder", 1).givePointsBtn.activeSelf);
        // GivePoints adds the cell's 400 to Bob.
        Run("click playerHostItemHolder 1 GivePoints");
        Assert.Equal(new[] { 0, 400 }, Punkte("p2"));
    }

    [Fact]
    public void TheHostEditsAScoreByHand()
    {
        Started();
        // The typed score takes effect only when InputChanged is clicked.
        Run("type playerHostItemHolder 1 punkteInput 750", "click playerHostItemHolder 1 InputChanged");
        Assert.Equal(new[] { 0, 750 }, Punkte("p1"));
        Assert.Equal("750", Item<PlayerItemScript>("playerItemHolder", 1).punkte.text);
        // A lone minus sign while typing changes nothing.
        Run("as host", "type playerHostItemHolder 1 punkteInput -", "click playerHostItemHolder 1 InputChanged");
        Assert.Equal(new[] { 0, 750 }, Punkte("p1"));
    }

    [Fact]
    public void CloseQuestionGreysTheCellOutForEveryone()
    {
        Started();
        Open(4);
        Run("click EndQuestion", "click CloseQuestion");
        Assert.True(Shown("host", "hostBoardPanel"));
        foreach (string screen in everyone)
        {
            Run("as " + screen);
            Transform holder = Field<Transform>(screen == "host" ? "hostBoardHolder" : "playerBoardHolder");
            // Only the closed cell, child 4, turns inactive. Child 1 keeps the active colour on
            // every screen.
            Assert.Equal(Field<Color>("questionInactiveColor"), holder.GetChild(4).GetComponent<BoardButtonScript>().background.color);
            Assert.Equal(Field<Color>("questionActiveColor"), holder.GetChild(1).GetComponent<BoardButtonScript>().background.color);
        }
        Assert.True(Shown("p1", "boardPanel"));
        Assert.False(Shown("p1", "questionPanel"));
    }
}
