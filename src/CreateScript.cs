/*
 * Runs a board editor. On start it scans the Boards folder under persistent data and lists every
 * board BoardSaver can load, green when finished and red otherwise. Choosing or creating a board
 * builds a grid with one header button per category and one value button per question. These
 * buttons are kept in lists that run in step with the questions, indexed by column and then row.
 * Clicking a cell fills the edit panel from that question, and media picked in a file dialog is
 * loaded by coroutines into the shared texture and clip fields. Saving recomputes the cell's ready
 * flag and the board's finished flag, then writes both through BoardSaver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using AnotherFileBrowser.Windows;
using System.IO;

public class CreateScript : MonoBehaviour, IManager
{
    /// <summary>
    /// The board being edited, set by ChooseBoard or by the create path of SaveBoard. Every edit,
    /// rename and settings method reads it, so one of those two must have run first.
    /// </summary>
    private Board board;

    /// <summary>
    /// Questions by column and then row, the same shape as boardButtonScripts. The edit methods
    /// change these question objects in place.
    /// </summary>
    private List<List<Question>> questions;
    private List<HeaderButtonScript> headerButtonScripts = new List<HeaderButtonScript>();
    private List<List<BoardButtonScript>> boardButtonScripts = new List<List<BoardButtonScript>>();

    /// <summary>
    /// Red marks unfinished boards and unready cells; green marks finished boards and ready cells.
    /// </summary>
    private Color red = new Color(0.8f, 0.2f, 0.2f);
    private Color green = new Color(0.15f, 0.6f, 0.15f);

    [Header("Panels")]
    [SerializeField] private GameObject startPanel;
    [SerializeField] private GameObject boardPanel;
    [SerializeField] private GameObject standardSettingsPanel;
    [SerializeField] private GameObject questionEditPanel;
    [SerializeField] private GameObject categorieNamePanel;

    [Header("StartPanel")]
    [SerializeField] private GameObject boardItemPref;
    [SerializeField] private Transform boardItemHolder;

    [Header("Board Panel")]
    [SerializeField] private Transform boardHolder;
    [SerializeField] private GameObject headerPrefab;
    [SerializeField] private GameObject questionPrefab;

    [Header("Standard Settings Panel")]
    [SerializeField] private GameObject createUI;
    [SerializeField] private TMP_InputField nameInput;
    [SerializeField] private TMP_InputField collumsInput;
    [SerializeField] private TMP_InputField rowsInput;
    [SerializeField] private TMP_InputField strafeMultiplierInput;
    [SerializeField] private TMP_InputField doubleForLastInput;
    [SerializeField] private TMP_InputField[] jokerInputs;
    /// <summary>
    /// True after NewBoard, which sends SaveBoard down the create path. It is cleared only when a
    /// board has been created.
    /// </summary>
    private bool newBoard;

    [Header("Question Edit Panel")]
    [SerializeField] private GameObject normalQuestion;
    [SerializeField] private GameObject lineupQuestion;
    [SerializeField] private GameObject UploadAntwortImage;
    [SerializeField] private GameObject PickLocation;

    [SerializeField] private TMP_Text categorieText;
    [SerializeField] private TMP_InputField wertInput;
    [SerializeField] private TMP_Dropdown typeDropdown;
    [SerializeField] private TMP_InputField frageInput;
    [SerializeField] private RawImage frageImageDisplay;
    [SerializeField] private GameObject frageSoundButton;
    [SerializeField] private GameObject lineupPrefab;
    [SerializeField] private Transform lineupHolder;
    [SerializeField] private TMP_InputField antwortInput;
    [SerializeField] private RawImage antwortImageDisplay;
    [SerializeField] private GameObject antwortSoundButton;
    private List<LineUpItemScript> lineupItems = new List<LineUpItemScript>();

    /// <summary>
    /// The cell shown in the edit panel, set by OpenQuestionEdit. CategorieClick also sets
    /// currCollum for the rename panel.
    /// </summary>
    private int currCollum;
    private int currRow;
    /// <summary>
    /// Set by ChangeQuestionType and written into the question by SaveQuestionEdit.
    /// </summary>
    private int type;

    /// <summary>
    /// Media of the open question. Images come from stored PNG or JPG bytes or a picked file;
    /// sounds come from stored WAV bytes or an MP3 file.
    /// </summary>
    private Texture2D questionImage;
    private Texture2D answerImage;
    private AudioClip questionSound;
    private AudioClip answerSound;

    /// <summary>
    /// Location copied from the question on open and written back on save.
    /// </summary>
    private int[] coords;

    [Header("Categorie Name Panel")]
    [SerializeField] private TMP_InputField categorieNameInput;


    void Start()
    {
        // 1x1 textures give OpenQuestionEdit something to decode into; Texture2D.LoadImage resizes
        // them to the stored image.
        questionImage = new Texture2D(1, 1);
        answerImage = new Texture2D(1, 1);

        LoadDirectories();
    }

    private void LoadDirectories()
    {
        // Each subfolder of Boards is treated as one board. Directory.GetDirectories throws if the
        // Boards folder does not exist. A folder that BoardSaver returns null for gets no list
        // entry.
        string[] directories = Directory.GetDirectories(Application.persistentDataPath + "/Boards");
        foreach (string directory in directories)
        {
            Board tmpBoard = BoardSaver.LoadBoard(directory);
            if (tmpBoard != null)
            {
                GameObject b = Instantiate(boardItemPref, boardItemHolder);
                if (tmpBoard.finished == true)
                {
                    b.GetComponent<BoardItemScript>().SetUp(tmpBoard.boardName, green);
                }
                else
                {
                    b.GetComponent<BoardItemScript>().SetUp(tmpBoard.boardName, red);
                }
            }
        }
    }

    #region StartPanel
    /// <summary>
    /// Loads the scene at build index 0.
    /// </summary>
    public void BackToMain()
    {
        SceneManager.LoadScene(0);
    }
    public void BackToMenue()
    {
        // Destroy only takes effect at the end of the frame, so childCount stays fixed during the
        // loop and every old entry is reached before the list is rebuilt.
        for (int i = 0; i < boardItemHolder.childCount; i++)
        {
            Destroy(boardItemHolder.GetChild(i).gameObject);
        }
        LoadDirectories();

        boardPanel.SetActive(false);
        startPanel.SetActive(true);
    }
    /// <summary>
    /// The list entry passes its board's folder name, which ChooseBoard loads.
    /// </summary>
    public void BoardClick(string name)
    {
        ChooseBoard(name);
    }
    #endregion

    #region BoardPanel
    public void ChooseBoard(string _boardName)
    {
        // The grid size comes from the loaded board: one column per category name and board.rows
        // questions per column.
        board = BoardSaver.LoadBoard(Application.persistentDataPath + "/Boards/" + _boardName);

        int collums = board.categorieNames.Length;
        int rows = board.rows;

        // Cells share a 1650 by 950 area, with half a cell extra across and one and a half rows
        // extra down. For 5x5 that gives 1650/5.5 = 300 wide and 950/6.5 ≈ 146 tall.
        boardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1650 / (collums + 0.5f), 950 / (rows + 1.5f));
        // Spacing shares out the same area between the gaps. With 5x5 this is 1650/(5.5*4*2) =
        // 37.5 and 950/(6.5*5*2) ≈ 14.6. A single column has no gap and no spacing.
        boardHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(collums > 1 ? 1650 / ((collums + 0.5f) * (collums - 1) * 2) : 0, 950 / ((rows + 1.5f) * rows * 2));

        // The previous board's questions and buttons are thrown away before building, so switching
        // boards leaves no stale cells.
        questions = new List<List<Question>>();

        for (int i = 0; i < headerButtonScripts.Count; i++)
        {
            Destroy(headerButtonScripts[i].gameObject);
        }
        headerButtonScripts = new List<HeaderButtonScript>();

        for (int h = 0; h < boardButtonScripts.Count; h++)
        {
            for (int i = 0; i < boardButtonScripts[h].Count; i++)
            {
                Destroy(boardButtonScripts[h][i].gameObject);
            }
        }
        boardButtonScripts = new List<List<BoardButtonScript>>();

        // Each column puts its header and then its row buttons into the same holder, in that
        // order.
        for (int c = 0; c < collums; c++)
        {
            questions.Add(new List<Question>());
            boardButtonScripts.Add(new List<BoardButtonScript>());

            GameObject headerButton = Instantiate(headerPrefab, boardHolder);
            HeaderButtonScript headerButtonScript = headerButton.GetComponent<HeaderButtonScript>();
            headerButtonScripts.Add(headerButtonScript);
            headerButtonScript.nameText.text = board.categorieNames[c];
            headerButtonScript.collum = c;

            for (int r = 0; r < rows; r++)
            {
                // Each question is loaded by a key built from its position, for example column 2
                // row 0 gives "Q-2-0".
                Question question = BoardSaver.LoadQuestion("Q-" + c.ToString() + "-" + r.ToString());
                questions[c].Add(question);

                GameObject boardButton = Instantiate(questionPrefab, boardHolder);
                BoardButtonScript boardButtonScript = boardButton.GetComponent<BoardButtonScript>();
                boardButtonScripts[c].Add(boardButtonScript);

                // The cell colour reflects the stored ready flag of the question.
                if (question.ready == true)
                {
                    boardButtonScript.background.color = green;
                }
                else
                {
                    boardButtonScript.background.color = red;
                }

                boardButtonScript.wertTxt.text = question.wert.ToString();
                boardButtonScript.collum = c;
                boardButtonScript.row = r;
            }
        }

        startPanel.SetActive(false);
        boardPanel.SetActive(true);
    }
    /// <summary>
    /// Fills the settings form with defaults: 5x5 board and multiplier 0.5, written in the current
    /// culture as SaveBoard parses it. newBoard switches SaveBoard to the create path.
    /// </summary>
    public void NewBoard()
    {
        startPanel.SetActive(false);

        standardSettingsPanel.SetActive(true);
        createUI.SetActive(true);
        nameInput.text = "";
        collumsInput.text = "5";
        rowsInput.text = "5";
        strafeMultiplierInput.text = 0.5f.ToString();
        doubleForLastInput.text = "5";
        newBoard = true;
    }
    /// <summary>
    /// Only the two fields that the update path of SaveBoard reads are refreshed from the board.
    /// </summary>
    public void OpenStandardSettings()
    {
        strafeMultiplierInput.text = board.strafeMultiplier.ToString();
        doubleForLastInput.text = board.doubleForLast.ToString();
        boardPanel.SetActive(false);
        standardSettingsPanel.SetActive(true);
    }
    public void SaveBoard()
    {
        if (newBoard == false)
        {
            // float.Parse and int.Parse throw on text that is not a number in the current culture;
            // the board is then not saved and the panel stays open.
            board.strafeMultiplier = float.Parse(strafeMultiplierInput.text);
            board.doubleForLast = int.Parse(doubleForLastInput.text);
            BoardSaver.SaveBoard(board);

            standardSettingsPanel.SetActive(false);
            boardPanel.SetActive(true);
        }
        else
        {
            // The create path stops silently on fewer than one column or row, or when a folder
            // with that name already exists. An existing board is therefore not overwritten, and
            // the panel stays open.
            if (int.Parse(collumsInput.text) < 1) { return; }
            if (int.Parse(rowsInput.text) < 1) { return; }
            if (Directory.Exists(Application.persistentDataPath + "/Boards/" + nameInput.text)) { return; }

            board = new Board();

            board.boardName = nameInput.text;
            // Every category starts as "Empty Category". board.ready holds one flag per cell, all
            // false, at index column * rows + row; with 5 rows, column 2 row 3 is index 13.
            board.categorieNames = new string[int.Parse(collumsInput.text)];
            for (int i = 0; i < board.categorieNames.Length; i++)
            {
                board.categorieNames[i] = "Empty Category";
            }
            board.rows = int.Parse(rowsInput.text);
            board.ready = new bool[board.categorieNames.Length * board.rows];
            board.strafeMultiplier = float.Parse(strafeMultiplierInput.text);
            board.doubleForLast = int.Parse(doubleForLastInput.text);

            // The board is saved first, and each question is saved as it is built below.
            BoardSaver.SaveBoard(board);

            int collums = board.categorieNames.Length;
            int rows = board.rows;

            // Same grid sizing as ChooseBoard, worked through for 5x5 there.
            boardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1650 / (collums + 0.5f), 950 / (rows + 1.5f));
            boardHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(collums > 1 ? 1650 / ((collums + 0.5f) * (collums - 1) * 2) : 0, 950 / ((rows + 1.5f) * rows * 2));

            // Clears the questions and buttons of whatever board was shown before, as in
            // ChooseBoard.
            questions = new List<List<Question>>();

            for (int i = 0; i < headerButtonScripts.Count; i++)
            {
                Destroy(headerButtonScripts[i].gameObject);
            }
            headerButtonScripts = new List<HeaderButtonScript>();

            for (int h = 0; h < boardButtonScripts.Count; h++)
            {
                for (int i = 0; i < boardButtonScripts[h].Count; i++)
                {
                    Destroy(boardButtonScripts[h][i].gameObject);
                }
            }
            boardButtonScripts = new List<List<BoardButtonScript>>();

            for (int c = 0; c < collums; c++)
            {
                questions.Add(new List<Question>());
                boardButtonScripts.Add(new List<BoardButtonScript>());

                GameObject headerButton = Instantiate(headerPrefab, boardHolder);
                HeaderButtonScript headerButtonScript = headerButton.GetComponent<HeaderButtonScript>();
                headerButtonScripts.Add(headerButtonScript);
                headerButtonScript.nameText.text = "Empty Category";
                headerButtonScript.collum = c;

                for (int r = 0; r < rows; r++)
                {
                    Question question = new Question();
                    questions[c].Add(question);

                    // Default values rise by 100 from 200: row 0 is 200 and row 4 of a five-row
                    // board is 600.
                    question.wert = (r + 2) * 100;
                    // The four media flags are question image, question audio, answer image and
                    // answer audio, in the order OpenQuestionEdit and SaveQuestionEdit read them.
                    question.mediaActive = new bool[4];
                    question.categorie = c;
                    question.index = r;
                    question.type = 0;

                    GameObject boardButton = Instantiate(questionPrefab, boardHolder);
                    BoardButtonScript boardButtonScript = boardButton.GetComponent<BoardButtonScript>();
                    boardButtonScripts[c].Add(boardButtonScript);

                    // A new question is not ready, so every cell starts red and the board starts
                    // unfinished.
                    boardButtonScript.background.color = red;
                    boardButtonScript.wertTxt.text = question.wert.ToString();
                    boardButtonScript.collum = c;
                    boardButtonScript.row = r;
                    // Saving each question now lets ChooseBoard later load every "Q-c-r" key of
                    // the board.
                    BoardSaver.SaveQuestion(question);
                }
            }

            // With newBoard cleared, the next SaveBoard updates this board; createUI is hidden, so
            // later settings visits show only the multiplier and double fields.
            newBoard = false;
            createUI.SetActive(false);
            standardSettingsPanel.SetActive(false);
            boardPanel.SetActive(true);
        }
    }
    #endregion

    #region QuestionEditPanel
    public void QuestionClick(int collum, int row)
    {
        OpenQuestionEdit(collum, row);
    }

    public void CategorieClick(int collum)
    {
        // Remembers the column so ChangeCatgorieName knows which header to rename.
        currCollum = collum;
        categorieNamePanel.SetActive(true);
    }
    public void ChangeCatgorieName()
    {
        // The new name goes into the board, the header label and the saved board at once; an empty
        // input is accepted as is.
        board.categorieNames[currCollum] = categorieNameInput.text;
        headerButtonScripts[currCollum].nameText.text = board.categorieNames[currCollum];
        BoardSaver.SaveBoard(board);
        categorieNamePanel.SetActive(false);
    }

    public void OpenQuestionEdit(int collum, int row)
    {
        categorieText.text = "Categorie: " + board.categorieNames[collum];
        currCollum = collum;
        currRow = row;
        Question question = questions[currCollum][currRow];

        // Types 2 and 7 show the lineup panel instead of the normal one, and type 3 shows location
        // picking instead of answer-image upload. This is the same split that ChangeQuestionType
        // makes.
        typeDropdown.value = question.type;
        if (question.type == 2 || question.type == 7)
        {
            normalQuestion.SetActive(false);
            lineupQuestion.SetActive(true);
        }
        else
        {
            lineupQuestion.SetActive(false);
            normalQuestion.SetActive(true);
        }
        if (question.type == 3)
        {
            UploadAntwortImage.SetActive(false);
            PickLocation.SetActive(true);
        }
        else
        {
            PickLocation.SetActive(false);
            UploadAntwortImage.SetActive(true);
        }

        wertInput.text = question.wert.ToString();
        frageInput.text = question.question;
        antwortInput.text = question.answer;

        // The previous question's lineup rows are destroyed. Only type 2 refills them, with one
        // AddLineUp per stored entry, so list index i matches lineup[i].
        for (int i = 0; i < lineupItems.Count; i++)
        {
            Destroy(lineupItems[i].gameObject);
        }
        lineupItems = new List<LineUpItemScript>();        
        if (question.type == 2)
        {
            for (int i = 0; i < question.lineup.Length; i++)
            {
                AddLineUp();
                lineupItems[i].lineUpInput.text = question.lineup[i];
            }
        }

        // Each media slot is shown only when its flag is set. Stored image bytes are decoded into
        // the reused textures, and audio bytes are read as WAV into new clips.
        if (question.mediaActive[0] == true)
        {
            questionImage.LoadImage(question.image);
            DisplayImage(true);
        }
        else
        {
            frageImageDisplay.gameObject.SetActive(false);
        }

        if (question.mediaActive[1] == true)
        {
            questionSound = WavUtility.ToAudioClip(question.audio, 1, "questionSound");
            frageSoundButton.SetActive(true);
        }
        else
        {
            frageSoundButton.SetActive(false);
        }

        if (question.mediaActive[2] == true)
        {
            answerImage.LoadImage(question.answerImage);
            DisplayImage(false);
        }
        else
        {
            antwortImageDisplay.gameObject.SetActive(false);
        }

        if (question.mediaActive[3] == true)
        {
            answerSound = WavUtility.ToAudioClip(question.answerAudio, 1, "answerSound");
            antwortSoundButton.SetActive(true);
        }
        else
        {
            antwortSoundButton.SetActive(false);
        }

        coords = question.coords;

        boardPanel.SetActive(false);
        questionEditPanel.SetActive(true);
    }
    public void SaveQuestionEdit()
    {
        // Stops any preview before the clip fields are cleared further down.
        GetComponent<AudioSource>().Stop();

        // This is the same object held in questions, so the changes below already show there; the
        // later reassignment stores the same reference.
        Question tmpQuestion = questions[currCollum][currRow];
        tmpQuestion.categorie = currCollum;
        tmpQuestion.index = currRow;
        tmpQuestion.type = type;
        tmpQuestion.wert = int.Parse(wertInput.text);
        boardButtonScripts[currCollum][currRow].wertTxt.text = tmpQuestion.wert.ToString();
        tmpQuestion.question = frageInput.text;
        tmpQuestion.answer = antwortInput.text;

        // For type 2 the lineup is rebuilt from the input rows in order, and question image and
        // audio are not encoded. Other types encode each of those only if its flag is set. Answer
        // media is handled the same way for every type.
        if (tmpQuestion.type == 2)
        {
            tmpQuestion.lineup = new string[lineupItems.Count];
            for (int i = 0; i < tmpQuestion.lineup.Length; i++)
            {
                tmpQuestion.lineup[i] = lineupItems[i].lineUpInput.text;
            }
        }
        else
        {
            if (tmpQuestion.mediaActive[0] == true)
            {
                tmpQuestion.image = questionImage.EncodeToPNG();
            }
            if (tmpQuestion.mediaActive[1] == true)
            {
                tmpQuestion.audio = WavUtility.FromAudioClip(questionSound);
            }
        }
        if (tmpQuestion.mediaActive[2] == true)
        {
            tmpQuestion.answerImage = answerImage.EncodeToPNG();
        }
        if (tmpQuestion.mediaActive[3] == true)
        {
            tmpQuestion.answerAudio = WavUtility.FromAudioClip(answerSound);
        }
        tmpQuestion.coords = coords;

        questions[currCollum][currRow] = tmpQuestion;

        // Ready needs a positive value, a non-empty answer, and at least one of question text,
        // question image, question audio or a lineup with an entry. For example, value 300 with an
        // answer and only an image is ready; value 0 is never ready.
        if (tmpQuestion.wert <= 0 || (string.IsNullOrEmpty(tmpQuestion.question) && tmpQuestion.image == null && tmpQuestion.audio == null && (tmpQuestion.lineup == null || tmpQuestion.lineup.Length < 1)) || string.IsNullOrEmpty(tmpQuestion.answer))
        {
            tmpQuestion.ready = false;
            // Uses the same column * rows + row index that SaveBoard used to size board.ready.
            board.ready[(currCollum * board.rows) + currRow] = false;
            board.finished = false;
            boardButtonScripts[currCollum][currRow].background.color = red;
        }
        else
        {
            tmpQuestion.ready = true;
            board.ready[(currCollum * board.rows) + currRow] = true;
            boardButtonScripts[currCollum][currRow].background.color = green;
            // finished starts true and is cleared by any false flag, so it ends true only if every
            // cell is ready after this update.
            board.finished = true;
            for (int i = 0; i < board.ready.Length; i++)
            {
                if (board.ready[i] == false)
                {
                    board.finished = false;
                }
            }
        }

        // The clips are dropped so the next question does not inherit them. The textures keep
        // their pixels, but they are only read when a flag is set.
        questionSound = null;
        answerSound = null;

        BoardSaver.SaveBoard(board);
        BoardSaver.SaveQuestion(tmpQuestion);

        questionEditPanel.SetActive(false);
        boardPanel.SetActive(true);
    }
    /// <summary>
    /// Changes hit the stored question at once, not only on save. Types 2 and 7 delete the question
    /// image and audio and restart the lineup with one empty row, and any other type drops the
    /// lineup. Type 3 deletes the answer image, and any other type drops coords.
    /// </summary>
    public void ChangeQuestionType(int _value)
    {
        type = _value;
        if (_value == 2 || _value == 7)
        {
            questions[currCollum][currRow].image = null;
            questions[currCollum][currRow].mediaActive[0] = false;
            questions[currCollum][currRow].audio = null;
            questions[currCollum][currRow].mediaActive[1] = false;

            for (int i = 0; i < lineupItems.Count; i++)
            {
                Destroy(lineupItems[i].gameObject);
            }
            lineupItems = new List<LineUpItemScript>();
            AddLineUp();

            normalQuestion.SetActive(false);
            lineupQuestion.SetActive(true);
        }
        else
        {
            questions[currCollum][currRow].lineup = null;

            lineupQuestion.SetActive(false);
            normalQuestion.SetActive(true);
        }

        if (_value == 3)
        {
            questions[currCollum][currRow].answerImage = null;
            questions[currCollum][currRow].mediaActive[2] = false;

            UploadAntwortImage.SetActive(false);
            PickLocation.SetActive(true);
        }
        else
        {
            questions[currCollum][currRow].coords = null;

            PickLocation.SetActive(false);
            UploadAntwortImage.SetActive(true);
        }
    }

    #region Media
    /// <summary>
    /// Appends one row at the end of the holder; lineupItems order is the order SaveQuestionEdit
    /// stores.
    /// </summary>
    public void AddLineUp()
    {
        lineupItems.Add(Instantiate(lineupPrefab, lineupHolder).GetComponent<LineUpItemScript>());
    }

    /// <summary>
    /// Fits the image into a 400 by 250 box while keeping its shape, first by width and then by
    /// height if it comes out too tall. An 800x400 image becomes 400x200. An 800x600 image would be
    /// 300 tall, so it is scaled by 250/600 instead, giving about 333x250.
    /// </summary>
    void DisplayImage(bool _q)
    {
        if (_q == true)
        {
            frageImageDisplay.gameObject.SetActive(true);
            frageImageDisplay.texture = questionImage;

            float ratio = 400f / questionImage.width;
            if (questionImage.height * ratio <= 250)
            {
                frageImageDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(400, questionImage.height * ratio);
            }
            else
            {
                ratio = 250f / questionImage.height;
                frageImageDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(questionImage.width * ratio, 250);
            }
        }
        else
        {
            antwortImageDisplay.gameObject.SetActive(true);
            antwortImageDisplay.texture = answerImage;

            float ratio = 400f / answerImage.width;
            if (answerImage.height * ratio <= 250)
            {
                antwortImageDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(400, answerImage.height * ratio);
            }
            else
            {
                ratio = 250f / answerImage.height;
                antwortImageDisplay.GetComponent<RectTransform>().sizeDelta = new Vector2(answerImage.width * ratio, 250);
            }
        }
    }
    public void PlayAudio(bool _q)
    {
        // Stops the current preview first so two clips never overlap.
        GetComponent<AudioSource>().Stop();
        if (_q == true)
        {
            GetComponent<AudioSource>().PlayOneShot(questionSound);
        }
        else
        {
            GetComponent<AudioSource>().PlayOneShot(answerSound);
        }
    }

    /// <summary>
    /// The dialog callback starts the load coroutine with the chosen path and the same
    /// question-or-answer flag.
    /// </summary>
    public void SelectImage(bool _q)
    {
        BrowserProperties properties = new BrowserProperties();
        properties.filter = "Image files (*.jpg, *.jpeg, *.jpe, *.jfif, *.png) | *.jpg; *.jpeg; *.jpe; *.jfif; *.png";
        properties.filterIndex = 0;

        FileBrowser fileBrowser = new FileBrowser();
        fileBrowser.OpenFileBrowser(properties, path =>
        {
            StartCoroutine(LoadImage(path, _q));
        });
    }
    IEnumerator LoadImage(string _path, bool _q)
    {
        // The picked path is fetched with UnityWebRequestTexture. On a connection or protocol
        // error the error is only logged, and the current media stays as it was.
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(_path))
        {
            yield return uwr.SendWebRequest();

            if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                // The loaded texture replaces the field, and the flag is set so that
                // SaveQuestionEdit encodes it as PNG.
                Texture2D temp = DownloadHandlerTexture.GetContent(uwr);
                if (_q == true)
                {
                    questionImage = temp;
                    questions[currCollum][currRow].mediaActive[0] = true;
                }
                else
                {
                    answerImage = temp;
                    questions[currCollum][currRow].mediaActive[2] = true;
                }

                DisplayImage(_q);
            }
        }
    }

    /// <summary>
    /// Only MP3 files are offered, matching the AudioType.MPEG used when loading.
    /// </summary>
    public void SelectAudio(bool _q)
    {
        BrowserProperties properties = new BrowserProperties();
        properties.filter = "Audio files (*.mp3)| *.mp3";
        properties.filterIndex = 0;

        FileBrowser fileBrowser = new FileBrowser();
        fileBrowser.OpenFileBrowser(properties, path =>
        {
            StartCoroutine(LoadAudio(path, _q));
        });
    }
    IEnumerator LoadAudio(string _path, bool _q)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(_path, AudioType.MPEG))
        {
            yield return uwr.SendWebRequest();

            if (uwr.result == UnityWebRequest.Result.ConnectionError || uwr.result == UnityWebRequest.Result.ProtocolError)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                // Setting the flag and showing the play button makes the clip playable now and
                // converted to WAV bytes on save.
                AudioClip temp = DownloadHandlerAudioClip.GetContent(uwr);
                if (_q == true)
                {
                    questionSound = temp;
                    questions[currCollum][currRow].mediaActive[1] = true;
                    frageSoundButton.SetActive(true);
                }
                else
                {
                    answerSound = temp;
                    questions[currCollum][currRow].mediaActive[3] = true;
                    antwortSoundButton.SetActive(true);
                }
            }
        }
    }
    #endregion
    #endregion
}
