/*
 * Drives the board editor scene through Run command strings, then checks the result both on disk,
 * by loading boards and questions back with BoardSaver, and on screen, by reading scene fields
 * through Field, Item and Session.Field. Create and Edit bundle the clicks and typing for making a
 * board and for filling one grid cell, and most tests build on them. In boardHolder, each column
 * is a header followed by one cell per row, so a board with r rows has its headers at indices 0,
 * r+1, 2(r+1) and so on.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : SceneTest
{
    /// <summary>
    /// Fills the new-board dialog and saves it. A name already in use, or zero columns, makes
    /// SaveBoard create nothing (see AnExistingNameOrNoCollumsCreatesNothing).
    /// </summary>
    void Create(string name, int collums, int rows)
    {
        Run("click NewBoard", "type nameInput " + name, "type collumsInput " + collums, "type rowsInput " + rows, "click SaveBoard");
    }

    /// <summary>
    /// Opens grid child number item, which must be a cell and not a header, then sets its value,
    /// question and answer text and saves. For a 1x2 board, item 1 is Q-0-0 and item 2 is Q-0-1.
    /// </summary>
    void Edit(int item, string wert, string frage, string antwort)
    {
        Run("click boardHolder " + item + " OnClick", "type wertInput " + wert, "type frageInput " + frage, "type antwortInput " + antwort, "click SaveQuestionEdit");
    }

    /// <summary>
    /// Reads the private-looking field boardNameTxt of the list entry at index item in
    /// boardItemHolder.
    /// </summary>
    string BoardName(int item)
    {
        return ((TMP_Text)Session.Field(Item<BoardItemScript>("boardItemHolder", item), "boardNameTxt")).text;
    }

    Color BoardColour(int item)
    {
        return ((UnityEngine.UI.Image)Session.Field(Item<BoardItemScript>("boardItemHolder", item), "background")).color;
    }

    [Fact]
    public void ListShowsFinishedGreenUnfinishedRedAndSkipsFoldersWithoutBoard()
    {
        Run("editor");
        Create("Fertig", 1, 1);
        Edit(1, "100", "Frage", "Antwort");
        Create("Offen", 1, 1);
        // A folder with no board file inside must not add a list entry, so the count below stays
        // at 2.
        Directory.CreateDirectory(boards + "/Leer");
        Run("click BackToMenue");

        // The entries are keyed by board name, so the test does not depend on the order of the
        // list. Two entries with the same name would make ToDictionary throw.
        var colours = Enumerable.Range(0, 2).ToDictionary(BoardName, BoardColour);
        Assert.Equal(2, Field<Transform>("boardItemHolder").childCount);
        Assert.Equal(green, colours["Fertig"]);
        Assert.Equal(red, colours["Offen"]);
    }

    [Fact]
    public void NewBoardSavesBlankQuestionsAndShowsTheGrid()
    {
        Run("editor", "click NewBoard");
        // The defaults write the half as "0,5", with a decimal comma.
        Assert.Equal(new[] { "5", "5", "0,5", "5" }, new[] { "collumsInput", "rowsInput", "strafeMultiplierInput", "doubleForLastInput" }.Select(f => Field<TMP_InputField>(f).text));
        Run("type nameInput Quiz", "click SaveBoard");

        Board board = BoardSaver.LoadBoard(boards + "/Quiz");
        Assert.Equal(0.5f, board.strafeMultiplier);
        Assert.Equal(5, board.doubleForLast);
        // A 5x5 board gets one blank question file per cell, which makes 25 files.
        Assert.Equal(25, Directory.GetFiles(boards + "/Quiz/Questions").Length);
        // Q-4-1 is the second cell of the fifth column. Blank cells are worth 200 plus 100 per
        // row, so this one is worth 300.
        Assert.Equal(300, BoardSaver.LoadQuestion("Q-4-1").wert);
        Assert.True(Field<GameObject>("boardPanel").activeSelf);
        // There are 30 children: 5 columns, each with one header and 5 cells.
        Assert.Equal(30, Field<Transform>("boardHolder").childCount);
        Assert.Equal("Empty Category", Item<HeaderButtonScript>("boardHolder", 0).nameText.text);
        Assert.Equal(new[] { "200", "300", "400", "500", "600" }, Enumerable.Range(1, 5).Select(i => Item<BoardButtonScript>("boardHolder", i).wertTxt.text));
        // Child 29 is the last cell of the last column. It is red because a blank question is not
        // ready.
        Assert.Equal(red, Item<BoardButtonScript>("boardHolder", 29).background.color);

        // Under a culture with a decimal point the default is still a half.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
        // The board is made again under a new name, because the name Quiz is already taken.
        Run("click BackToMenue", "click NewBoard", "type nameInput Point", "click SaveBoard");
        Assert.Equal(0.5f, BoardSaver.LoadBoard(boards + "/Point").strafeMultiplier);
    }

    [Fact]
    public void AnExistingNameOrNoCollumsCreatesNothing()
    {
        Run("editor");
        Create("Quiz", 2, 2);
        // The second Create reuses the name and is refused, so the board keeps the 2 rows from the
        // first call.
        Create("Quiz", 3, 3);
        Assert.Equal(2, BoardSaver.LoadBoard(boards + "/Quiz").rows);
        // After the refusal the settings panel stays open, so the next Run can type into it
        // directly.
        Assert.True(Field<GameObject>("standardSettingsPanel").activeSelf);

        Run("type nameInput Neu", "type collumsInput 0", "click SaveBoard");
        Assert.False(Directory.Exists(boards + "/Neu"));
    }

    [Fact]
    public void OpeningABoardShowsItsNamesValuesAndReadyColours()
    {
        Run("editor");
        Create("Quiz", 2, 2);
        Edit(1, "250", "Frage", "Antwort");
        // Leaving to the main menu and entering the editor again makes the board load from its
        // saved files.
        Run("click BackToMain", "editor", "click boardItemHolder 0 Edit");

        // A 2x2 board gives two headers and four cells, and the second header sits at index 3.
        Assert.Equal(6, Field<Transform>("boardHolder").childCount);
        Assert.Equal("Empty Category", Item<HeaderButtonScript>("boardHolder", 3).nameText.text);
        Assert.Equal("250", Item<BoardButtonScript>("boardHolder", 1).wertTxt.text);
        Assert.Equal(green, Item<BoardButtonScript>("boardHolder", 1).background.color);
        Assert.Equal(red, Item<BoardButtonScript>("boardHolder", 2).background.color);
    }

    [Fact]
    public void SettingsOfAnOpenBoardAreShownAndSaved()
    {
        Run("editor");
        Create("Quiz", 1, 1);
        // One column has no gap between columns.
        Assert.Equal(0, Field<Transform>("boardHolder").GetComponent<GridLayoutGroup>().spacing.x);
        // The multiplier is typed with a decimal comma, as the defaults show it.
        Run("click OpenStandardSettings", "type strafeMultiplierInput 0,25", "type doubleForLastInput 3", "click SaveBoard");

        Board board = BoardSaver.LoadBoard(boards + "/Quiz");
        Assert.Equal(0.25f, board.strafeMultiplier);
        Assert.Equal(3, board.doubleForLast);
        Assert.True(Field<GameObject>("boardPanel").activeSelf);
        Assert.False(Field<GameObject>("standardSettingsPanel").activeSelf);

        // A board opened from the list in a new scene shows its own settings and keeps them.
        Run("click BackToMain", "editor", "click boardItemHolder 0 Edit");
        Assert.Equal(0, Field<Transform>("boardHolder").GetComponent<GridLayoutGroup>().spacing.x);
        Run("click OpenStandardSettings");
        Assert.Equal(new[] { "0,25", "3" }, new[] { "strafeMultiplierInput", "doubleForLastInput" }.Select(f => Field<TMP_InputField>(f).text));
        Run("click SaveBoard");
        Assert.Equal(0.25f, BoardSaver.LoadBoard(boards + "/Quiz").strafeMultiplier);
    }

    [Fact]
    public void RenamingACategoryIsSaved()
    {
        Run("editor");
        Create("Quiz", 2, 1);
        // With 2 columns and 1 row the children are header, cell, header, cell, so item 2 is the
        // header of the second column and opens the rename panel.
        Run("click boardHolder 2 OnClick");
        Assert.True(Field<GameObject>("categorieNamePanel").activeSelf);
        Run("type categorieNameInput Erdkunde", "click ChangeCatgorieName");

        Assert.Equal("Erdkunde", Item<HeaderButtonScript>("boardHolder", 2).nameText.text);
        // Only the renamed column changes, and the first keeps the default name.
        Assert.Equal(new[] { "Empty Category", "Erdkunde" }, BoardSaver.LoadBoard(boards + "/Quiz").categorieNames);
    }

    [Fact]
    public void AListQuestionKeepsItsRowsInOrder()
    {
        Run("editor");
        Create("Quiz", 1, 2);
        // Dropdown value 2 is the type that shows the lineup panel, and it is saved as
        // question.type 2.
        Run("click boardHolder 1 OnClick", "type typeDropdown 2");
        Assert.True(Field<GameObject>("lineupQuestion").activeSelf);
        // After the two AddLineUp clicks the holder has rows 0 to 2, which are filled in that
        // order.
        Run("click AddLineUp", "click lineupHolder 1 AddLineUp",
            "type lineupHolder 0 lineUpInput Eins", "type lineupHolder 1 lineUpInput Zwei", "type lineupHolder 2 lineUpInput Drei",
            "type antwortInput Zählen", "click SaveQuestionEdit");

        Question question = BoardSaver.LoadQuestion("Q-0-0");
        Assert.Equal(2, question.type);
        Assert.Equal(new[] { "Eins", "Zwei", "Drei" }, question.lineup);
        // The question counts as ready although frageInput was never typed into: a value, an
        // answer and rows are enough.
        Assert.True(question.ready);
        Assert.Equal(green, Item<BoardButtonScript>("boardHolder", 1).background.color);

        // Opening the other cell and then the board again from the list makes the form refill from
        // the saved question, not from what was last typed.
        Run("click boardHolder 2 OnClick", "click BackToMenue", "click boardItemHolder 0 Edit", "click boardHolder 1 OnClick");
        Assert.Equal(2, Field<TMP_Dropdown>("typeDropdown").value);
        Assert.Equal(new[] { "Eins", "Zwei", "Drei" }, Enumerable.Range(0, 3).Select(i => Item<LineUpItemScript>("lineupHolder", i).lineUpInput.text));
        Assert.Equal(3, Field<Transform>("lineupHolder").childCount);
    }

    [Fact]
    public void AQuestionIsReadyWithAValueAnAnswerAndSomethingToAskAndTheBoardFinishesWithTheLast()
    {
        Run("editor");
        Create("Quiz", 1, 2);
        // A value of 0 leaves the first cell not ready, even with a question and an answer.
        Edit(1, "0", "Frage", "Antwort");
        // Neither the empty question here nor the empty answer on the next line makes the second
        // cell ready.
        Edit(2, "300", "", "Antwort");
        Edit(2, "300", "Frage", "");
        Assert.Equal(red, Item<BoardButtonScript>("boardHolder", 1).background.color);
        Assert.False(BoardSaver.LoadQuestion("Q-0-1").ready);

        Edit(2, "300", "Frage", "Antwort");
        // The second cell is now ready, but the board stays unfinished while the first cell still
        // has value 0.
        Assert.False(BoardSaver.LoadBoard(boards + "/Quiz").finished);
        Edit(1, "200", "Frage", "Antwort");
        // Once every cell is ready, the board is saved as finished.
        Assert.True(BoardSaver.LoadBoard(boards + "/Quiz").finished);
        Assert.Equal(green, Item<BoardButtonScript>("boardHolder", 2).background.color);
    }

    [Fact]
    public void BackToTheListAndBackToTheMainMenu()
    {
        Run("editor");
        Create("Quiz", 1, 1);
        // Going back from an open board returns to the list; going back from the list is tested
        // below.
        Run("click BackToMenue", "click boardItemHolder 0 Edit", "click BackToMenue");
        Assert.True(Field<GameObject>("startPanel").activeSelf);
        Assert.False(Field<GameObject>("boardPanel").activeSelf);
        Assert.Equal(1, Field<Transform>("boardItemHolder").childCount);

        Run("click BackToMain");
        // The editor scene's manager is gone once the main menu is shown, and the menu's prompt is
        // the last thing printed.
        Assert.Null(session.Manager);
        Assert.EndsWith("main menu: editor, host, join, quit\n", output.ToString().ReplaceLineEndings("\n"));
    }

    /// <summary>
    /// A serializable type other than Board, used to write a board file whose contents are not a
    /// Board.
    /// </summary>
    [System.Serializable]
    public class Fremd
    {
        public string boardName = "Quiz";
    }

    [Fact]
    public void BoardSaverLoadsNullForAFolderWithoutBoardOrAFileOfAnotherType()
    {
        // A folder with a Questions subfolder but no board file still loads as null.
        Directory.CreateDirectory(boards + "/Leer/Questions");
        Assert.Null(BoardSaver.LoadBoard(boards + "/Leer"));

        using (var stream = File.Create(boards + "/Leer/BoardInfo.BrainLag"))
        {
            // The file has the board file's name but holds a Fremd. LoadBoard gives null for it
            // instead of throwing.
            new BinaryFormatter().Serialize(stream, new Fremd());
        }
        Assert.Null(BoardSaver.LoadBoard(boards + "/Leer"));
    }
}
