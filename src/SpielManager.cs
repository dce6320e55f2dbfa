/*
 * Runs a networked quiz-board game on Mirror: the server instance is the host who moderates, and
 * each client is a player. In the lobby the host picks a finished board from persistent storage,
 * while players send a name and get the current roster back through a command and target-RPC round
 * trip. StartGame loads the board on the host, flattens its questions and broadcasts them so every
 * instance builds the same grid. During a question, public host handlers update host UI and mirror
 * changes to players through ClientRpcs. Players only send buzzer presses. Player IDs are list
 * positions, so playerNames, playerPunkte, playerItems and buzzerGesperrt must stay index-aligned.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mirror;
using TMPro;

public class SpielManager : NetworkBehaviour, IManager {
    private Board board;
    /// <summary>
    /// Indexed as [category][row], matching board.categorieNames and board.rows. Filled by
    /// StartGame on the host and rebuilt by SendBoardRPC on every instance.
    /// </summary>
    private List<List<Question>> questions;
    #region Networking


    #region Connection
    string myName;
    /// <summary>
    /// playerNames and playerPunkte are parallel lists indexed by player ID. Entries are only added
    /// through PlayerJoinTRPC and PlayerJoinedRPC, so their order is join order.
    /// </summary>
    List<string> playerNames = new List<string>();
    List<int> playerPunkte = new List<int>();
    /// <summary>
    /// This client's position in playerNames. It is taken from the roster length at join time and
    /// sent with every buzzer press.
    /// </summary>
    int playerID;

    /// <summary>
    /// Set on the server by StartGame. Clients that connect later read it through GetStartedCMD.
    /// </summary>
    bool started;
    [SerializeField] GameObject nameInputFeld, loadingScreen, lobbyPanel, hostPanel, playerPanel;
    [Header("Name Input Feld")]
    [SerializeField] TMP_InputField nameInput;

    [Header("Lobby")]
    [SerializeField] GameObject playerLobbyItemPrefab;
    [SerializeField] Transform playerLobbyItemHolder;
    [SerializeField] GameObject hostLobbyUI;
    [SerializeField] TMP_Text playerLobbyText;
    /// <summary>
    /// An empty string means no board has been selected yet, and StartGame returns without doing
    /// anything.
    /// </summary>
    string currBoardName = "";
    [SerializeField] GameObject boardItemPrefab;
    [SerializeField] Transform boardItemHolder;
    /// <summary>
    /// The server shows the host lobby controls and the list of saved boards. A client first asks
    /// whether a game is already running, then shows the name input.
    /// </summary>
    void Start() {
        playerLobbyText.text = "";
        if (isServer) {
            hostLobbyUI.SetActive(true);
            LoadDirectories();
        } else {
            GetStartedCMD();
            hostLobbyUI.SetActive(false);
            nameInputFeld.SetActive(true);
        }
    }
    /// <summary>
    /// Counts SendReadyCMD calls on the server: one from the host's SetUpHost plus one from each
    /// client's SetUpPlayer.
    /// </summary>
    int ready = 0;
    [Command(requiresAuthority = false)]
    void GetStartedCMD(NetworkConnectionToClient sender = null) {
        // The reply goes only to the asking connection, carrying the server's started flag.
        GetStartedTRPC(sender, started);
    }
    [TargetRpc]
    void GetStartedTRPC(NetworkConnection target, bool _started) {
        // A client that connects after the game has started is sent back by loading the first
        // scene in build order.
        if (_started)
            SceneManager.LoadScene(0);
    }
    void LoadDirectories() {
        // Each subfolder under Boards is treated as one saved board. Only boards that load and are
        // marked finished become selectable items.
        string[] directories = Directory.GetDirectories(Application.persistentDataPath + "/Boards");
        foreach (string dir in directories) {
            Board board = BoardSaver.LoadBoard(dir);
            if (board != null && board.finished) {
                GameObject boardItem = Instantiate(boardItemPrefab, boardItemHolder);
                BoardItemScript boardItemScript = boardItem.GetComponent<BoardItemScript>();
                boardItemScript.SetUp(board.boardName, Color.white);
            }
        }
    }
    public void SubmitName() {
        nameInputFeld.SetActive(false);
        // The name is kept locally until PlayerJoinTRPC has copied the roster, and is then
        // announced through PlayerJoinedCMD.
        myName = nameInput.text;
        PlayerJoinCMD();
    }
    [Command(requiresAuthority = false)]
    void PlayerJoinCMD(NetworkConnectionToClient sender = null) {
        // The reply carries the roster as it stands before this player is added, together with the
        // currently selected board name.
        PlayerJoinTRPC(sender, playerNames.ToArray(), currBoardName);
    }
    [TargetRpc]
    void PlayerJoinTRPC(NetworkConnection target, string[] _namen, string _currBoardName) {
        // The roster length is this player's index. For example, with two names already listed the
        // client becomes player 2, and its own name becomes the third entry when its
        // PlayerJoinedRPC arrives.
        playerID = _namen.Length;
        for (int i = 0; i < playerID; i++) {
            GameObject playerLobby = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
            PlayerItemScript playerItemScript = playerLobby.GetComponent<PlayerItemScript>();
            playerItemScript.nameText.text = _namen[i];
            playerNames.Add(_namen[i]);
            playerPunkte.Add(0);
        }
        playerLobbyText.text = _currBoardName;
        // Announcing the name only after the existing roster is copied keeps this client's list in
        // the same order as the server's.
        PlayerJoinedCMD(myName);
    }
    [Command(requiresAuthority = false)]
    void PlayerJoinedCMD(string _name) {
        PlayerJoinedRPC(_name);
    }
    [ClientRpc]
    void PlayerJoinedRPC(string _name) {
        // Clients that have not submitted a name yet skip the entry, because their own
        // PlayerJoinTRPC later gives them the full roster. The server always records it.
        if (!isServer && myName == null)
            return;
        playerNames.Add(_name);
        playerPunkte.Add(0);
        GameObject playerLobby = Instantiate(playerLobbyItemPrefab, playerLobbyItemHolder);
        PlayerItemScript playerItemScript = playerLobby.GetComponent<PlayerItemScript>();
        playerItemScript.nameText.text = _name;
    }
    public void BoardClick(string name) {
        // Only the server's currBoardName is used by StartGame and sent to later joiners. Clients
        // just display the name.
        currBoardName = name;
        BoardClickRPC(name);
    }
    [ClientRpc]
    void BoardClickRPC(string _name) {
        if (isServer)
            return;
        playerLobbyText.text = _name;
    }
    public void StartGame() {
        if (currBoardName == "") return;
        started = true;
        // The board is loaded from the folder named by the selection. Each question is requested
        // by a name built from its category and row index, e.g. "Q-2-3".
        board = BoardSaver.LoadBoard(Application.persistentDataPath + "/Boards/" + currBoardName);
        questions = new List<List<Question>>();
        for (int i = 0; i < board.categorieNames.Length; i++) {
            questions.Add(new List<Question>());
            for (int j = 0; j < board.rows; j++) {
                Question _question = BoardSaver.LoadQuestion("Q-" + i + "-" + j);
                questions[i].Add(_question);
            }
        }
        // started is set before the broadcast, so any client connecting from now on is turned away
        // by GetStartedTRPC.
        StartGameRPC();
    }
    [ClientRpc]
    void StartGameRPC() {
        lobbyPanel.SetActive(false);
        loadingScreen.SetActive(true);
        if (isServer == false) {
            playerPanel.SetActive(true);
        } else {
            hostPanel.SetActive(true);
            // Flattens the grid row-major per category at index i * rows + j. With 5 rows,
            // category 2 row 3 lands at 13. SendBoardRPC reverses the same formula.
            Question[] _questions = new Question[board.categorieNames.Length * board.rows];
            for (int i = 0; i < board.categorieNames.Length; i++) {
                for (int j = 0; j < board.rows; j++) {
                    _questions[i * board.rows + j] = questions[i][j];
                }
            }
            // Only the server instance sends the board, from inside its own copy of the RPC. The
            // host receives SendBoardRPC too and rebuilds its lists from the array.
            SendBoardRPC(board, _questions);
        }
    }
    [ClientRpc]
    void SendBoardRPC(Board _board, Question[] _questions) {
        board = _board;
        questions = new List<List<Question>>();
        for (int i = 0; i < board.categorieNames.Length; i++) {
            questions.Add(new List<Question>());
            for (int j = 0; j < board.rows; j++) {
                questions[i].Add(_questions[i * board.rows + j]);
            }
        }
        // Each side builds its own grid. Both setups end with SendReadyCMD, which is what the
        // loading screen waits for.
        if (isServer) {
            SetUpHost();
        } else {
            SetUpPlayer();
        }
    }
    void SetUpHost() {
        int col = board.categorieNames.Length;
        int row = board.rows;
        // Cell and spacing sizes fill a 1300 by 700 area: col cells plus col-1 gaps add to 1300,
        // and row+1 cells (header included) plus row gaps add to 700. For 5×5 the cells are about
        // 236.4×107.7 and the gaps about 29.5×10.8.
        hostBoardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1300 / (col + 0.5f), 700 / (row + 1.5f));
        hostBoardHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(col > 1 ? 1300 / ((col + 0.5f) * (col - 1) * 2) : 0, 700 / ((row + 1.5f) * row * 2));
        // Each column gets a header followed by its row tiles. boardButtonScripts[i][j] mirrors
        // questions[i][j], so a tile can be greyed later using currCol and currRow.
        boardButtonScripts = new List<List<BoardButtonScript>>();
        for (int i = 0; i < col; i++) {
            boardButtonScripts.Add(new List<BoardButtonScript>());
            GameObject headerButton = Instantiate(headerPrefab, hostBoardHolder);
            HeaderButtonScript headerButtonScript = headerButton.GetComponent<HeaderButtonScript>();
            headerButtonScript.background.color = Color.white;
            headerButtonScript.nameText.text = board.categorieNames[i];
            headerButtonScript.collum = i;
            for (int j = 0; j < row; j++) {
                GameObject boardButton = Instantiate(questionPrefab, hostBoardHolder);
                BoardButtonScript boardButtonScript = boardButton.GetComponent<BoardButtonScript>();
                boardButtonScripts[i].Add(boardButtonScript);
                boardButtonScript.background.color = questionActiveColor;
                boardButtonScript.wertTxt.text = questions[i][j].wert.ToString();
                boardButtonScript.collum = i;
                boardButtonScript.row = j;
            }
        }
        // Host rows get playerIndex and an editable punkteInput, which lets the host address
        // scores per player. The list stays aligned with playerNames.
        for (int i = 0; i < playerNames.Count; i++) {
            GameObject playerItem = Instantiate(playerHostItemPrefab, playerHostItemHolder);
            PlayerItemScript playerItemScript = playerItem.GetComponent<PlayerItemScript>();
            playerItems.Add(playerItemScript);
            playerItemScript.playerIndex = i;
            playerItemScript.nameText.text = playerNames[i];
            playerItemScript.punkteInput.text = playerPunkte[i].ToString();
        }
        SendReadyCMD();
    }
    void SetUpPlayer() {
        int col = board.categorieNames.Length;
        int row = board.rows;
        // Same layout rule as SetUpHost, but filling a 1500 by 750 area.
        playerBoardHolder.GetComponent<GridLayoutGroup>().cellSize = new Vector2(1500 / (col + 0.5f), 750 / (row + 1.5f));
        playerBoardHolder.GetComponent<GridLayoutGroup>().spacing = new Vector2(col > 1 ? 1500 / ((col + 0.5f) * (col - 1) * 2) : 0, 750 / ((row + 1.5f) * row * 2));
        boardButtonScripts = new List<List<BoardButtonScript>>();
        for (int i = 0; i < col; i++) {
            boardButtonScripts.Add(new List<BoardButtonScript>());
            GameObject headerButton = Instantiate(headerPrefab, playerBoardHolder);
            HeaderButtonScript headerButtonScript = headerButton.GetComponent<HeaderButtonScript>();
            headerButtonScript.nameText.text = board.categorieNames[i];
            headerButtonScript.collum = i;
            for (int j = 0; j < row; j++) {
                GameObject boardButton = Instantiate(questionPrefab, playerBoardHolder);
                BoardButtonScript boardButtonScript = boardButton.GetComponent<BoardButtonScript>();
                boardButtonScripts[i].Add(boardButtonScript);
                boardButtonScript.background.color = questionActiveColor;
                boardButtonScript.wertTxt.text = questions[i][j].wert.ToString();
                boardButtonScript.collum = i;
                boardButtonScript.row = j;
            }
        }
        // Player rows only show a read-only score text and carry no playerIndex.
        for (int i = 0; i < playerNames.Count; i++) {
            GameObject playerItem = Instantiate(playerItemPrefab, playerItemHolder);
            PlayerItemScript playerItemScript = playerItem.GetComponent<PlayerItemScript>();
            playerItems.Add(playerItemScript);
            playerItemScript.nameText.text = playerNames[i];
            playerItemScript.punkte.text = playerPunkte[i].ToString();
        }
        SendReadyCMD();
    }
    [Command(requiresAuthority = false)]
    void SendReadyCMD() {
        ready++;
        // The host is not in playerNames, so everyone is ready after Count + 1 calls. With 3
        // players the fourth call hides the loading screen on all instances.
        if (ready > playerNames.Count) {
            ReadyRPC();
        }
    }
    [ClientRpc]
    void ReadyRPC() {
        loadingScreen.SetActive(false);
    }
    public void Buzzer() {
        // Sends only this client's index. The server decides whether the press counts.
        BuzzerCMD(playerID);
    }
    [Command(requiresAuthority = false)]
    void BuzzerCMD(int _playerID) {
        // A press is ignored unless the buzzer is open, a question has set up the lock array, the
        // index is in range for both the lock array and the player rows, and the player is not
        // locked.
        if (!buzzerFrei || buzzerGesperrt == null || _playerID < 0 || _playerID >= buzzerGesperrt.Length || _playerID >= playerItems.Count)
            return;
        if (buzzerGesperrt[_playerID])
            return;
        // Closing buzzerFrei before anything else means any later press is rejected until
        // Incorrect or KeinAbzug reopens it. buzzered records whom Correct and Incorrect apply to.
        buzzerFrei = false;
        BuzzerRPC(_playerID);
        buzzered = _playerID;
        decideCorrectness.SetActive(true);
    }
    [ClientRpc]
    void BuzzerRPC(int _playerID) {
        // Every player row is dimmed and only the buzzing player is highlighted. Clients also hide
        // the image and stop audio, so the question pauses while the answer is given.
        for (int i = 0; i < playerNames.Count; i++) {
            playerItems[i].background.color = buzzerDeactive;
        }
        playerItems[_playerID].background.color = buzzerPressed;
        if (isServer)
            return;
        questionImage.gameObject.SetActive(false);
        audioSource.Stop();
        if (_playerID == playerID) {
            buzzer.color = buzzerPressed;
        } else {
            buzzer.color = buzzerDeactive;
        }
    }
    #endregion Connection

    #region Question Click
    [Header("Game")]
    [SerializeField] GameObject headerPrefab;
    [SerializeField] GameObject questionPrefab;
    [SerializeField] Color questionActiveColor, questionInactiveColor;
    [SerializeField] AudioSource audioSource;
    int currCol, currRow;
    List<List<BoardButtonScript>> boardButtonScripts;
    List<PlayerItemScript> playerItems = new List<PlayerItemScript>();
    /// <summary>
    /// Runs only on the host and prepares the question privately. Players see nothing until
    /// ShowQuestionPanel, so the host can review the answer and media first.
    /// </summary>
    public void QuestionClick(int collum, int row) {
        if (!isServer)
            return;
        AllShowBtns.SetActive(false);
        closeQuestionBtn.SetActive(false);
        endQuestionBtn.SetActive(false);
        decideCorrectness.SetActive(false);
        showQuestionPanelBtn.SetActive(true);
        // A fresh lock array with every player unlocked, sized to the current roster.
        buzzerGesperrt = new bool[playerNames.Count];
        currCol = collum;
        currRow = row;
        Question question = questions[collum][row];
        hostCategorieTxt.text = board.categorieNames[collum];
        hostWertTxt.text = questions[collum][row].wert.ToString();
        // Starting at -1 makes the first ShowNextLineUp reveal entry 0.
        currLineup = -1;
        buzzerFrei = true;
        lineups = new List<TMP_Text>();
        // Destroy takes effect at the end of the frame, so childCount stays the same while the
        // loop walks the old lineup entries.
        for (int i = 0; i < hostLineupHolder.childCount; i++) {
            Destroy(hostLineupHolder.GetChild(i).gameObject);
        }
        // Type 1 questions are answered through the players' input field, so the buzzer stays
        // closed.
        if (question.type == 1) {
            buzzerFrei = false;
        }
        if (question.type == 2) {
            showNewLineupBtn.SetActive(true);
            // On the host every lineup entry is listed in red. ShowNextLineUp turns the revealed
            // ones black.
            for (int i = 0; i < question.lineup.Length; i++) {
                GameObject lineup = Instantiate(lineupPrefab, hostLineupHolder);
                TMP_Text text = lineup.GetComponent<TMP_Text>();
                text.text = question.lineup[i];
                text.color = Color.red;
                lineups.Add(text);
            }
        } else {
            showNewLineupBtn.SetActive(false);
        }
        hostFrageTxt.text = question.question;
        hostFrageTxt.gameObject.SetActive(!string.IsNullOrEmpty(question.question));
        // mediaActive slots are used as 0 question image, 1 question audio, 2 answer image, 3
        // answer audio.
        if (question.mediaActive[0]) {
            showQuestionImageBtn.SetActive(true);
            // LoadImage resizes the 1×1 texture to the decoded image.
            questionTexture = new Texture2D(1, 1);
            questionTexture.LoadImage(question.image);
            // Images are scaled to 1000 wide if that keeps them at most 250 high, otherwise to 500
            // high. A 2000×400 image becomes 1000×200, and an 800×600 one about 666.7×500.
            float conversfaktor = 1000f / questionTexture.width;
            if (questionTexture.height * conversfaktor <= 250) {
                hostQuestionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, questionTexture.height * conversfaktor);
            } else {
                hostQuestionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(questionTexture.width * (500f / questionTexture.height), 500);
            }
            hostQuestionImage.gameObject.SetActive(true);
            hostQuestionImage.texture = questionTexture;
        } else {
            showQuestionImageBtn.SetActive(false);
            hostQuestionImage.gameObject.SetActive(false);
        }
        if (question.mediaActive[1]) {
            playQuestionSoundBtns.SetActive(true);
            // The clip is also rebuilt from the same bytes each time PlayQuestionSoundRPC runs.
            questionAudio = WavUtility.ToAudioClip(question.audio, 0, "wav");
        } else {
            playQuestionSoundBtns.SetActive(false);
        }
        hostAntwortTXT.text = question.answer;
        if (question.mediaActive[2]) {
            showAnswerImageBtn.SetActive(true);
            answerTexture = new Texture2D(1, 1);
            // answerTexture is created here only when the question has an answer image, and
            // ShowAnswerImage reuses it on the host.
            answerTexture.LoadImage(question.answerImage);
        } else {
            showAnswerImageBtn.SetActive(false);
        }
        if (question.mediaActive[3]) {
            playAnswerSoundBtns.SetActive(true);
            answerAudio = WavUtility.ToAudioClip(question.answerAudio, 0, "wav");
        } else {
            playAnswerSoundBtns.SetActive(false);
        }
        hostBoardPanel.SetActive(false);
        hostQuestionPanel.SetActive(true);
    }
    Texture2D questionTexture, answerTexture;
    AudioClip questionAudio, answerAudio;
    [Header("Player UI")]
    [SerializeField] GameObject boardPanel, questionPanel;
    [SerializeField] Transform playerBoardHolder;

    [SerializeField] GameObject playerItemPrefab;
    [SerializeField] Transform playerItemHolder;
    [SerializeField] Image buzzer;
    [SerializeField] TMP_InputField inputField;
    [SerializeField] TMP_Text categorieTxt, wertTxt;
    [SerializeField] RawImage questionImage;
    [SerializeField] TMP_Text frageTxt;
    [SerializeField] GameObject antwortObj;
    [SerializeField] TMP_Text antwortTXT;
    [SerializeField] GameObject lineupPrefab;
    [SerializeField] Transform lineupHolder;

    [SerializeField] Color buzzerActive, buzzerDeactive, buzzerPressed;
    [ClientRpc]
    void ShowQuestionPanelRPC(int _col, int _row) {
        // Runs on every instance. Player rows are lit as buzz-ready except for type 1 questions,
        // which use no buzzer.
        if (questions[_col][_row].type != 1) {
            for (int i = 0; i < playerNames.Count; i++) {
                playerItems[i].background.color = buzzerActive;
            }
        }
        if (isServer)
            return;
        // Clients keep their own currCol and currRow from here. Later RPCs such as
        // ShowQuestionTxtRPC and CloseQuestionRPC read them instead of receiving indices.
        currCol = _col;
        currRow = _row;
        Question question = questions[_col][_row];
        categorieTxt.text = board.categorieNames[_col];
        wertTxt.text = questions[_col][_row].wert.ToString();
        // Question text, image and answer start hidden and are revealed one by one by the host's
        // Show functions.
        frageTxt.gameObject.SetActive(false);
        questionImage.gameObject.SetActive(false);
        antwortObj.SetActive(false);
        // Removes lineup entries from the previous question. Destroy is deferred, so the loop
        // count stays valid.
        for (int i = 0; i < lineupHolder.childCount; i++) {
            Destroy(lineupHolder.GetChild(i).gameObject);
        }
        if (question.type == 1) {
            buzzer.gameObject.SetActive(false);
            inputField.gameObject.SetActive(true);
            inputField.text = "";
        } else {
            buzzer.gameObject.SetActive(true);
            inputField.gameObject.SetActive(false);
            buzzer.color = buzzerActive;
        }
        boardPanel.SetActive(false);
        questionPanel.SetActive(true);
    }
    [ClientRpc]
    void CloseQuestionRPC() {
        // Greys the played tile on every instance, the host included, using the indices each
        // instance stored when the question was shown.
        boardButtonScripts[currCol][currRow].background.color = questionInactiveColor;
        questionPanel.SetActive(false);
        boardPanel.SetActive(true);
    }
    #endregion Question Click

    #region Question Behavior

    #region Player/Host Question UI
    [Header("HostUI")]
    [SerializeField] GameObject hostBoardPanel, hostQuestionPanel;
    [SerializeField] Transform hostBoardHolder;

    [SerializeField] GameObject playerHostItemPrefab;
    [SerializeField] Transform playerHostItemHolder;
    [SerializeField] TMP_Text hostCategorieTxt, hostWertTxt, hostFrageTxt;
    [SerializeField] TMP_Text hostAntwortTXT;
    [SerializeField] RawImage hostQuestionImage;
    [SerializeField] Transform hostLineupHolder;

    [SerializeField] GameObject showQuestionPanelBtn, AllShowBtns, showQuestionTextBtn, showQuestionImageBtn, showNewLineupBtn, playQuestionSoundBtns, showAnswerImageBtn, playAnswerSoundBtns;
    [SerializeField] GameObject decideCorrectness;
    [SerializeField] GameObject closeQuestionBtn;
    [SerializeField] GameObject endQuestionBtn;
    [SerializeField] TMP_InputField customQuestionAudio, customAnswerAudio;
    public void ShowQuestionPanel() {
        // Swaps the host's reveal button for the media controls and sends the chosen indices to
        // players.
        showQuestionPanelBtn.SetActive(false);
        AllShowBtns.SetActive(true);
        endQuestionBtn.SetActive(true);
        ShowQuestionPanelRPC(currCol, currRow);
    }
    public void CloseQuestion() {
        // The host greys the tile itself, and CloseQuestionRPC repeats this on all instances.
        boardButtonScripts[currCol][currRow].background.color = questionInactiveColor;
        for (int i = 0; i < playerNames.Count; i++) {
            // Give-points buttons appear for every player after closing, so the host can still
            // adjust scores from the board view.
            playerItems[i].givePointsBtn.SetActive(true);
        }
        hostQuestionPanel.SetActive(false);
        hostBoardPanel.SetActive(true);
        CloseQuestionRPC();
    }
    /// <summary>
    /// buzzerFrei decides whether the server accepts presses. buzzered holds the index of the last
    /// accepted press.
    /// </summary>
    bool buzzerFrei;
    int buzzered;
    #endregion Player/Host Question UI

    #region Functions
    /// <summary> Enables the display of the question in text form and remains enabled until turned off by HideQuestionTxt() </summary>
    public void ShowQuestionTxt() {
        ShowQuestionTxtRPC();
    }
    [ClientRpc]
    void ShowQuestionTxtRPC() {
        if (isServer)
            return;
        frageTxt.gameObject.SetActive(true);
        // The text comes from each client's own copy of questions, sent earlier by SendBoardRPC.
        frageTxt.text = questions[currCol][currRow].question;
    }
    /// <summary> Enables the display of the question in image form and remains enabled until turned off by HideImage() </summary>
    public void ShowQuestionImage() {
        ShowQuestionImageRPC();
    }
    [ClientRpc]
    void ShowQuestionImageRPC() {
        if (isServer)
            return;
        questionImage.gameObject.SetActive(true);
        // QuestionClick only runs on the host, so clients create their texture on first use.
        if (questionTexture == null)
            questionTexture = new Texture2D(1, 1);
        questionTexture.LoadImage(questions[currCol][currRow].image);
        questionImage.texture = questionTexture;
        float conversfaktor = 1000f / questionTexture.width;
        if (questionTexture.height * conversfaktor <= 250) {
            questionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, questionTexture.height * conversfaktor);
        } else {
            questionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(questionTexture.width * (500f / questionTexture.height), 500);
        }
    }
    /// <summary> Plays the question audio (loaded from .wav) </summary>
    public void PlayQuestionSound(float _length) {
        PlayQuestionSoundRPC(_length);
    }
    public void PlayCutomQuestionSound() {
        // float.Parse reads the host's input text with the current culture and throws on text that
        // is not a number.
        PlayQuestionSoundRPC(float.Parse(customQuestionAudio.text));
    }
    [ClientRpc]
    void PlayQuestionSoundRPC(float _length) {
        questionAudio = WavUtility.ToAudioClip(questions[currCol][currRow].audio, 0, "wav");
        // A length below 1 plays the whole clip. Otherwise PlayAudioFor stops the source after
        // that many seconds.
        if (_length < 1) {
            audioSource.PlayOneShot(questionAudio);
        } else {
            StartCoroutine(PlayAudioFor(true, _length));
        }
    }
    int currLineup;
    List<TMP_Text> lineups;
    /// <summary> Shows the next answer in the LineUp (or first if its the first time) </summary>
    public void ShowNextLineUp() {
        currLineup++;
        // currLineup keeps growing on extra clicks, but indexing stops once every entry has been
        // revealed.
        if (currLineup >= questions[currCol][currRow].lineup.Length)
            return;
        // Black marks the entry as revealed on the host, while clients get a new entry appended in
        // order.
        lineups[currLineup].color = Color.black;
        ShowNextLineUpRPC(currLineup);
    }
    [ClientRpc]
    void ShowNextLineUpRPC(int _currLineup) {
        GameObject lineup = Instantiate(lineupPrefab, lineupHolder);
        TMP_Text text = lineup.GetComponent<TMP_Text>();
        text.text = questions[currCol][currRow].lineup[_currLineup];
    }
    /// <summary> Enables the display of the answer in text form </summary>
    public void ShowAnswerTxt() {
        ShowAnswerTxtRPC();
    }
    [ClientRpc]
    void ShowAnswerTxtRPC() {
        if (isServer)
            return;
        antwortObj.SetActive(true);
        antwortTXT.text = questions[currCol][currRow].answer;
    }
    /// <summary> Enables the display of the answer in image form and remains enabled until turned off by HideImage() </summary>
    public void ShowAnswerImage() {
        hostQuestionImage.gameObject.SetActive(true);
        // Relies on answerTexture created in QuestionClick, which happens only when mediaActive[2]
        // is set for this question.
        answerTexture.LoadImage(questions[currCol][currRow].answerImage);
        hostQuestionImage.texture = answerTexture;
        // Same 1000-wide or 500-high sizing rule as the question image.
        float conversfaktor = 1000f / answerTexture.width;
        if (answerTexture.height * conversfaktor <= 250) {
            hostQuestionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, answerTexture.height * conversfaktor);
        } else {
            hostQuestionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(answerTexture.width * (500f / answerTexture.height), 500);
        }
        ShowAnswerImageRPC();
    }
    [ClientRpc]
    void ShowAnswerImageRPC() {
        if (isServer)
            return;
        questionImage.gameObject.SetActive(true);
        if (answerTexture == null)
            answerTexture = new Texture2D(1, 1);
        answerTexture.LoadImage(questions[currCol][currRow].answerImage);
        questionImage.texture = answerTexture;
        float conversfaktor = 1000f / answerTexture.width;
        if (answerTexture.height * conversfaktor <= 250) {
            questionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(1000, answerTexture.height * conversfaktor);
        } else {
            questionImage.GetComponent<RectTransform>().sizeDelta = new Vector2(answerTexture.width * (500f / answerTexture.height), 500);
        }
    }
    /// <summary> Plays the answer audio (loaded from .wav) </summary>
    public void PlayAnswerSound(float _length) {
        PlayAnswerSoundRPC(_length);
    }
    public void PlayCutomAnswerSound() {
        PlayAnswerSoundRPC(float.Parse(customAnswerAudio.text));
    }
    [ClientRpc]
    void PlayAnswerSoundRPC(float _length) {
        // Same playback rule as PlayQuestionSoundRPC: a length below 1 plays the full clip.
        answerAudio = WavUtility.ToAudioClip(questions[currCol][currRow].answerAudio, 0, "wav");
        if (_length < 1) {
            audioSource.PlayOneShot(answerAudio);
        } else {
            StartCoroutine(PlayAudioFor(false, _length));
        }
    }
    /// <summary> Hides the question in text form </summary>
    public void HideQuestionTxt() {
        HideQuestionTxtRPC();
    }
    [ClientRpc]
    void HideQuestionTxtRPC() {
        if (isServer)
            return;
        frageTxt.gameObject.SetActive(false);
    }
    /// <summary> Hides the question in image form </summary>
    public void HideImage() {
        HideImageRPC();
    }
    [ClientRpc]
    public void HideImageRPC() {
        if (isServer)
            return;
        questionImage.gameObject.SetActive(false);
    }
    /// <summary> Stops all sound that is currently playing </summary>
    public void StopAudio() {
        StopAudioRPC();
    }
    [ClientRpc]
    void StopAudioRPC() {
        audioSource.Stop();
    }
    /// <summary>
    /// Stop halts every sound on the shared audioSource, not just the clip started here.
    /// </summary>
    IEnumerator PlayAudioFor(bool _question, float _length) {
        if (_question) {
            audioSource.PlayOneShot(questionAudio);
        } else {
            audioSource.PlayOneShot(answerAudio);
        }
        yield return new WaitForSeconds(_length);
        audioSource.Stop();
    }
    /// <summary>
    /// One lock flag per player, rebuilt for each question in QuestionClick. Incorrect locks a
    /// player, and LockBuzzer toggles one by hand.
    /// </summary>
    bool[] buzzerGesperrt;
    public void LockBuzzer(int _playerID) {
        // Toggling lets the same host button both lock and unlock a player.
        buzzerGesperrt[_playerID] = !buzzerGesperrt[_playerID];
        LockBuzzerRPC(_playerID, buzzerGesperrt[_playerID]);
    }
    [ClientRpc]
    void LockBuzzerRPC(int _playerID, bool _locked) {
        // The row colour uses this instance's buzzerFrei and buzzerGesperrt. The player's own
        // buzzer uses the _locked value sent with the call.
        if (buzzerFrei && !buzzerGesperrt[_playerID]) {
            playerItems[_playerID].background.color = buzzerActive;
        } else {
            playerItems[_playerID].background.color = buzzerDeactive;
        }
        if (playerID == _playerID && !isServer) {
            if (buzzerFrei && !_locked) {
                buzzer.color = buzzerActive;
            } else {
                buzzer.color = buzzerDeactive;
            }
        }
    }
    #endregion Functions

    #region Host

    #region Decide Correctness
    public void EndQuestion() {
        // Closing the buzzer ends the answering phase, and the close button replaces the end
        // button.
        buzzerFrei = false;
        endQuestionBtn.SetActive(false);
        closeQuestionBtn.SetActive(true);
        // Type 1 answers are typed, so the host awards points per player instead of through
        // Correct.
        if (questions[currCol][currRow].type == 1) {
            for (int i = 0; i < playerNames.Count; i++) {
                playerItems[i].givePointsBtn.SetActive(true);
            }
        }
        EndQuestionRPC();
    }
    [ClientRpc]
    void EndQuestionRPC() {
        for (int i = 0; i < playerNames.Count; i++) {
            playerItems[i].background.color = buzzerDeactive;
        }
        if (isServer)
            return;
        buzzer.color = buzzerDeactive;
    }
    public void GivePoints(int _playerId) {
        // Adds the question's value to the chosen player and broadcasts the new total, which
        // updates playerPunkte everywhere.
        PunkteChangedRPC(_playerId, playerPunkte[_playerId] + questions[currCol][currRow].wert);
    }
    public void Correct() {
        decideCorrectness.SetActive(false);
        // The buzzing player gets the question's value, and the answer text is revealed to players
        // in the same step.
        PunkteChangedRPC(buzzered, playerPunkte[buzzered] + questions[currCol][currRow].wert);
        ShowAnswerTxtRPC();
        CorrectRPC();
    }
    [ClientRpc]
    void CorrectRPC() {
        for (int i = 0; i < playerNames.Count; i++) {
            playerItems[i].background.color = buzzerDeactive;
        }
        if (isServer)
            return;
        buzzer.color = buzzerDeactive;
    }
    public void Incorrect() {
        decideCorrectness.SetActive(false);
        // The wrong player stays locked for the rest of this question, and the buzzer reopens for
        // the others.
        buzzerGesperrt[buzzered] = true;
        // The penalty is the value times board.strafeMultiplier, truncated by the int cast. For
        // 150 points and a multiplier of 0.75, 112.5 becomes 112 deducted.
        PunkteChanged(buzzered,  playerPunkte[buzzered] - (int)(questions[currCol][currRow].wert * board.strafeMultiplier));
        buzzerFrei = true;
        // The whole lock array is sent so every instance can recolour all player rows at once.
        IncorrectRPC(buzzerGesperrt);
    }
    [ClientRpc]
    void IncorrectRPC(bool[] _buzzerGesperrt) {

        for (int i = 0; i < playerNames.Count; i++) {
            if (_buzzerGesperrt[i]) {
                playerItems[i].background.color = buzzerDeactive;
            } else {
                playerItems[i].background.color = buzzerActive;
            }
        }
        if (isServer)
            return;
        if (_buzzerGesperrt[playerID]) {
            buzzer.color = buzzerDeactive;
        } else {
            buzzer.color = buzzerActive;
        }
    }
    public void KeinAbzug() {
        // Reopens the buzzer for everyone without a penalty or a lock.
        decideCorrectness.SetActive(false);
        buzzerFrei = true;
        KeinAbzugRPC(buzzerGesperrt);
    }
    [ClientRpc]
    void KeinAbzugRPC(bool[] _buzzerGesperrt) {

        for (int i = 0; i < playerNames.Count; i++) {
            if (_buzzerGesperrt[i]) {
                playerItems[i].background.color = buzzerDeactive;
            } else {
                playerItems[i].background.color = buzzerActive;
            }
        }
        if (isServer)
            return;
        if (_buzzerGesperrt[playerID]) {
            buzzer.color = buzzerDeactive;
        } else {
            buzzer.color = buzzerActive;
        }
    }
    public void PunkteChanged(int _playerIndex, int _punkte) {
        PunkteChangedRPC(_playerIndex, _punkte);
    }
    [ClientRpc]
    public void PunkteChangedRPC(int _playerIndex, int _punkte) {
        // Every instance keeps playerPunkte in sync. The host shows the total in the editable
        // field, and players in plain text.
        playerPunkte[_playerIndex] = _punkte;
        if (isServer) {
            playerItems[_playerIndex].punkteInput.text = _punkte.ToString();
        } else {
            playerItems[_playerIndex].punkte.text = _punkte.ToString();
        }
    }
    #endregion Decide Correctness

    #endregion Host
    #endregion Question Behavior
    #endregion Networking

    public void CategorieClick(int collum) {


    }
}
