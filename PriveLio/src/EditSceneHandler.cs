/*
 * Acts as a level editor scene. It loads a package's levels from JSON, shows one in the edit
 * controller and writes edits back to "<name>_package.txt" files under Assets/Data/text. Each edit
 * (add, insert, update, swap, copy, delete) follows the same path: it reads the package fresh from
 * disk, changes the list, renumbers `num` from 1 and overwrites the file. Then `LoadPackage`
 * re-reads it and `LoadLevel` pushes the chosen level into `editCtrl` and `conditions`.
 * `conditions` raises the UI events, and this handler subscribes to them only between
 * `OnEnterScene` and `OnLeaveScene`.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using PriveLio;
using Data;
using JsonFx.Json;

public class EditSceneHandler : MonoBehaviour, IGameScene, IHandlerBase {
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public EditCtrl editCtrl;
    public EditLevelConditions conditions;
    public BoardTile currentBlock;

    /// <summary>
    /// Holds the package as last read from disk. It is rebuilt by every `LoadPackage`, so it
    /// reflects the file only, not unsaved board edits.
    /// </summary>
    private Package editPackage;
    private Level level;

    void Update() {
    }

    float time;

    public void DoDataExchange() { }

    public void OnEnterScene(object param) {
        // Each handler added here is removed in `OnLeaveScene`. The two lists must stay matched,
        // or re-entering the scene would make one click run a handler twice.
        conditions.OnLevelLoad += OnLevelLoad;
        conditions.OnDeleteLevel += OnDeleteLevel;
        conditions.OnChangeLevel += OnChangeLevel;
        conditions.OnNew += OnNew;
        conditions.OnAdd += OnAdd;
        conditions.OnSaveLevel += OnSaveLevel;
        conditions.OnCopyLevel += OnCopyLevel;
        conditions.OnChangeClearType += OnChangeClearType;
        conditions.OnPorting += OnClickPorting;
        conditions.OnItemCheck += OnClickItemCheck;
        conditions.OnStarCheck += OnClickStarCheck;
        conditions.OnNewPackage += OnNewPackage;
        conditions.OnClearLevel += OnClearLevel;

        editCtrl.Init();
        // `levelIndex` is 1-based here, so a value of 1 shows the first level.
        OnLevelLoad(conditions.levelIndex);
    }

    public void OnLeaveScene() {
        conditions.OnLevelLoad -= OnLevelLoad;
        conditions.OnDeleteLevel -= OnDeleteLevel;
        conditions.OnChangeLevel -= OnChangeLevel;
        conditions.OnNew -= OnNew;
        conditions.OnAdd -= OnAdd;
        conditions.OnSaveLevel -= OnSaveLevel;
        conditions.OnCopyLevel -= OnCopyLevel;
        conditions.OnChangeClearType -= OnChangeClearType;
        conditions.OnPorting -= OnClickPorting;
        conditions.OnItemCheck -= OnClickItemCheck;
        conditions.OnStarCheck -= OnClickStarCheck;
        conditions.OnNewPackage -= OnNewPackage;
        conditions.OnClearLevel -= OnClearLevel;
         
        editCtrl.Delete();
    }

    #region Data Handling

    /// <summary>
    /// The file name is the package name plus "_package". When no file exists, the package is empty
    /// and `levelLength` becomes 0, which later makes `OnSaveLevel` add a level instead of updating
    /// one.
    /// </summary>
    void LoadPackage(string packageName) {
        string input = null;
        Level[] p;
        try {
            string path = packageName + "_package";
            Debug.Log(packageName);

            // If no JSON file system has been set up, reads fall back to the resource-backed one.
            if (!JsonFileSystem.HasVaileFileSystem()) {
                JsonFileSystem.SetFileSystem(new ResourceFileSystem());
            }

            input = JsonFileSystem.Read(path);

            p = JsonReader.Deserialize<Level[]>(input);
        }
        catch (FileNotFoundException e) {
            Debug.Log(e);
            p = new Level[0];
        }

        editPackage = new Package();
        editPackage.levels = p;

        // Stored numbers are overwritten by position, so level `i` always gets number `i + 1`,
        // whatever the file says.
        for (int i = 0; i < editPackage.levels.Length; i++) {
            editPackage.levels[i].num = i + 1;
        }

        conditions.levelLength = editPackage.levels.Length;
    }

    /// <summary>
    /// `editCtrl` is reset before the level is drawn, so nothing from the previous level stays on
    /// the board.
    /// </summary>
    void LoadLevel() {
        editCtrl.Init();
        editCtrl.LevelLoad(level);
        conditions.move = level.moveCnt;
        conditions.rewardCoin = level.rewardCoin;
        conditions.hints = GetHints(level.hint);
    }

    /// <summary>
    /// Turns hints into the text form that `ParseHint` reads back. Each hint becomes "x,y,dir",
    /// joined with " / ". For example, hints (2,3,type 1) and (0,4,type 3) give "2,3,r / 0,4,l". A
    /// type outside 0 to 3 leaves `s` null, which formats as empty, giving "2,3,".
    /// </summary>
    public string GetHints(Hint[] h) {
        string result = string.Empty;

        if (h == null || h.Length == 0) {
            return result;
        }

        for (int i = 0; i < h.Length; i++) {
            if (i != 0) {
                result += " / ";
            }

            string s = null;

            if (h[i].hintType == 0) {
                s = "u";
            } else if (h[i].hintType == 1) {
                s = "r";
            } else if (h[i].hintType == 2) {
                s = "d";
            } else if (h[i].hintType == 3) {
                s = "l";
            }

            result += string.Format("{0},{1},{2}", h[i].x, h[i].y, s);
        }

        return result;
    }

    /// <summary>
    /// `index` is 1-based. An out-of-range value still reloads the package but keeps the current
    /// `level` and board unchanged.
    /// </summary>
    void OnLevelLoad(int index) {
        LoadPackage(conditions.packageName);
        if (index < 1 || index - 1 >= editPackage.levels.Length) {
            return;
        }

        level = editPackage.levels[index - 1];

        LoadLevel();
    }

    /// <summary>
    /// Here `index` is 0-based, because `DeleteLevel` removes at that position. Afterwards the
    /// level that moved into that slot is shown. If the deleted one was last, the new last is
    /// shown: with 5 levels, deleting index 4 shows index 3.
    /// </summary>
    void OnDeleteLevel(int index) {
        DeleteLevel(index);
        LoadPackage(conditions.packageName);

        if (editPackage.levels.Length == 0) {
            return;
        }

        if (editPackage.levels.Length - 1 < index) {
            level = editPackage.levels[index - 1];
        } else {
            level = editPackage.levels[index];
        }

        LoadLevel();
    }

    /// <summary>
    /// Both indexes are 0-based. After the swap, the level now sitting at `index` is displayed.
    /// </summary>
    void OnChangeLevel(int index, int index2) {
        ChangeLevel(index, index2);
        LoadPackage(conditions.packageName);

        level = editPackage.levels[index];

        LoadLevel();
    }

    void OnChangeClearType() {
    }

    /// <summary>
    /// Clears the board, sets the palette block to no colour and shares that block with `editCtrl`.
    /// It also resets `conditions`, so a following `GetLevel` captures a blank level.
    /// </summary>
    void Init() {
        editCtrl.Init();
        currentBlock.ChangeTo(BLOCKCOLOR.NONE);
        editCtrl.currentBlock = currentBlock;

        conditions.Init();
    }

    //Level 추가
    void OnNew(int index) {
        // `Init` runs before `Save`, so the appended level is a blank one. `levelLength` is
        // refreshed by `LoadPackage`, making `levelIndex` point at the new last level.
        Init();

        if (Save(index, "add")) {
            LoadPackage(conditions.packageName);
            conditions.levelIndex = conditions.levelLength;
            level = editPackage.levels[conditions.levelIndex - 1];
            LoadLevel();
        }
    }

    //Level 추가
    void OnAdd(int index) {
        Init();

        // Inserts a blank level at the 0-based `index` and then shows it.
        if (Save(index, "insert")) {
            LoadPackage(conditions.packageName);
            level = editPackage.levels[index];
            LoadLevel();
        }
    }

    //Level 업뎃
    void OnSaveLevel(int index) {
        // An empty package has no slot to update, so the first save appends instead.
        if (conditions.levelLength == 0) {
            if (Save(index, "add")) {
                LoadPackage(conditions.packageName);
                level = editPackage.levels[0];

                LoadLevel();
            }
        } else {
            if (Save(index, "update")) {
                LoadPackage(conditions.packageName);
                level = editPackage.levels[index];

                LoadLevel();
            }
        }
    }

    void OnCopyLevel(int index, int index2) {
        CopyLevel(index, index2);
        LoadPackage(conditions.packageName);
        level = editPackage.levels[index];

        LoadLevel();
    }

    /// <summary>
    /// Builds a level from the current board and fields, and applies it to a freshly read list.
    /// "add" appends. "insert" puts it at `index`, or appends when the list is empty. "update"
    /// replaces `index`. Any other type writes the list back unchanged apart from renumbering. It
    /// returns false only when an update fails `IsValidLevel`.
    /// </summary>
    bool Save(int index, string type) {
        List<Level> levels = GetLevels();

        Level saveLevel = GetLevel();

        if (type.Equals("add")) {
            levels.Add(saveLevel);
        } else if (type.Equals("insert")) {
            if (levels.Count == 0) {
                levels.Add(saveLevel);
            } else {
                levels.Insert(index, saveLevel);
            }
        } else if (type.Equals("update")) {
            if (!IsValidLevel(saveLevel)) {
                return false;
            }

            levels[index] = saveLevel;
        }

        // reset num
        for (int i = 0; i < levels.Count; i++) {
            levels[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(levels);

        string _postfix = string.Empty;
        // A non-empty postfix becomes a subfolder. For example, postfix "X" writes to
        // "Assets/Data/text/X/<name>_package.txt".
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        // This is a relative path, so it is resolved against the process's working directory, not
        // through `JsonFileSystem`.
        File.WriteAllText("Assets/Data/text/" + _postfix + conditions.packageName + "_package.txt", str);

        return true;
    }

    int GetStar1Score(Level saveLevel) {
        return 0;
    }

    /// <summary>
    /// Swaps the levels at two 0-based positions by rebuilding the list, then renumbers and
    /// rewrites the package file.
    /// </summary>
    public void ChangeLevel(int index1, int index2) {
        List<Level> newLevels = new List<Level>();

        List<Level> levels = GetLevels();

        for (int i = 0; i < levels.Count; i++) {
            if (i == index1) {
                newLevels.Add(levels[index2]);
            } else if (i == index2) {
                newLevels.Add(levels[index1]);
            } else {
                newLevels.Add(levels[i]);
            }

        }

        // reset num
        for (int i = 0; i < newLevels.Count; i++) {
            newLevels[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(newLevels);

        string _postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        File.WriteAllText("Assets/Data/text/" + _postfix + conditions.packageName + "_package.txt", str);
    }

    /// <summary>
    /// Replaces the level at `index1` with a copy of the one at `index2`, keeping `index2` as it
    /// was. The list is read twice so the two entries are separate objects. Because of that,
    /// renumbering one does not change the other.
    /// </summary>
    public void CopyLevel(int index1, int index2) {
        List<Level> newLevels = new List<Level>();

        List<Level> levels = GetLevels();
        List<Level> dataLevels = GetLevels();

        for (int i = 0; i < levels.Count; i++) {
            if (i == index1) {
                newLevels.Add(levels[index2]);
            } else if (i == index2) {
                newLevels.Add(dataLevels[index2]);
            } else {
                newLevels.Add(levels[i]);
            }
        }

        // reset num
        for (int i = 0; i < newLevels.Count; i++) {
            newLevels[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(newLevels);

        string _postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        File.WriteAllText("Assets/Data/text/" + _postfix + conditions.packageName + "_package.txt", str);
    }

    /// <summary>
    /// Removes the 0-based `index` and shifts later levels down one number.
    /// </summary>
    public void DeleteLevel(int index) {
        List<Level> levels = GetLevels();

        levels.RemoveAt(index);

        for (int i = 0; i < levels.Count; i++) {
            levels[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(levels);

        string _postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        File.WriteAllText("Assets/Data/text/" + _postfix + conditions.packageName + "_package.txt", str);
    }

    void OnClearLevel(int index) {
        // Clears only the board. Nothing is written until a save.
        editCtrl.Clear();
    }

    /// <summary>
    /// Gathers levels from other packages into a new one. `porting` holds comma-separated
    /// "package_levelNumber" entries, and the level number is 1-based. For example, "Episode1_3"
    /// takes the third level of Episode1_package. A missing file is logged and skipped. The result
    /// is renumbered and written under `portingPackage`.
    /// </summary>
    public void OnClickPorting() {
        string[] portingType = conditions.porting.Split(',');
        List<Level> lvList = new List<Level>();

        for (int j = 0; j < portingType.Length; j++) {
            string input = null;

            try {
                string[] p_Level = portingType[j].Split('_');
                input = JsonFx.Json.JsonFileSystem.Read(p_Level[0] + "_package");

                Level[] p = JsonFx.Json.JsonReader.Deserialize<Level[]>(input);
                // Only the text before the first and second '_' is used, as the package name and
                // level number.
                lvList.Add(p[System.Convert.ToInt32(p_Level[1]) - 1]);
            }
            catch (FileNotFoundException e) {
                Debug.LogError(e);
            }
        }

        // reset num
        for (int i = 0; i < lvList.Count; i++) {
            lvList[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(lvList);

        string _postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        File.WriteAllText("Assets/Data/text/" + _postfix + conditions.portingPackage + "_package.txt", str);

    }

    /// <summary>
    /// Creates a package file holding one blank level, because `Init` clears the board first. It
    /// then appends an entry to packages.txt and rewrites every package's 0-based `index` by its
    /// position.
    /// </summary>
    public void OnNewPackage() {
        string packageName = conditions.newPackageName;

        Init();
        Level saveLevel = GetLevel();

        string str = JsonFx.Json.JsonWriter.Serialize(new Level[] { saveLevel });

        string _postfix = string.Empty;
        if (!string.IsNullOrEmpty(DataContainer<Root>.GetPostfix())) {
            _postfix = DataContainer<Root>.GetPostfix() + "/";
        }

        File.WriteAllText("Assets/Data/text/" + _postfix + packageName + "_package.txt", str);

        List<Package> packages = GetPackages();
        Package p = new Package();
        p.key = packageName;
        p.name = packageName;
        p.levels = new Level[] { saveLevel };

        packages.Add(p);


        for (int i = 0; i < packages.Count; i++) {
            packages[i].index = i;
        }

        str = JsonFx.Json.JsonWriter.Serialize(packages);

        File.WriteAllText("Assets/Data/text/" + _postfix + "packages.txt", str);
    }

    public void OnClickItemCheck() {
        string str = string.Empty;
        Debug.Log("NotValid Level : " + str);
    }

    /// <summary>
    /// Reads the current package file on each call, so the returned list is independent of
    /// `editPackage`. A missing file yields an empty list.
    /// </summary>
    List<Level> GetLevels() {
        string input = null;
        try {
            input = JsonFx.Json.JsonFileSystem.Read(conditions.packageName + "_package");

            Level[] p = JsonFx.Json.JsonReader.Deserialize<Level[]>(input);

            return p.ToList();
        }
        catch (FileNotFoundException e) {
            Debug.Log(e);
            return new List<Level>();
        }
    }

    /// <summary>
    /// Captures the editor's present state: move count, board map, coin reward and hints parsed
    /// from their text form.
    /// </summary>
    Level GetLevel() {
        return new Level {
            moveCnt = conditions.move,
            map = editCtrl.GetMap(),
            rewardCoin = conditions.rewardCoin,
            hint = ParseHint(conditions.hints)
        };
    }

    /// <summary>
    /// Reads the package index file "packages", or returns an empty list when it is missing.
    /// </summary>
    List<Package> GetPackages() {       
        string input = null;
        try {
            input = JsonFx.Json.JsonFileSystem.Read("packages");
            Package[] p = JsonFx.Json.JsonReader.Deserialize<Package[]>(input);

            return p.ToList();
        }
        catch (FileNotFoundException e) {
            Debug.Log(e);
            return new List<Package>();
        }
    }

    /// <summary>
    /// Reverses `GetHints`. Entries split on '/', then each is trimmed and split on commas and
    /// spaces with empties dropped. For example, "2,3,r / 0,4,l" gives (2,3,type 1) and (0,4,type
    /// 3). Each entry needs x, y and a direction token. A letter other than u, r, d or l leaves
    /// `hintType` at its default.
    /// </summary>
    Hint[] ParseHint(string sHint) {
        if (sHint == string.Empty) {
            return new Hint[0];
        }

        var array = sHint.Split('/');
        Hint[] result = new Hint[array.Length];

        for (int i = 0; i < array.Length; i++) {
            var s = array[i].Trim().Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

            Hint h = new Hint();
            h.x = int.Parse(s[0]);
            h.y = int.Parse(s[1]);

            if (s[2] == "u") {
                h.hintType = 0;
            } else if (s[2] == "r") {
                h.hintType = 1;
            } else if (s[2] == "d") {
                h.hintType = 2;
            } else if (s[2] == "l") {
                h.hintType = 3;
            }

            result[i] = h;
        }

        return result;
    }

    bool IsValidLevel(Level saveLevel) {
        bool answer = true;

        int count = 0;
        int IvyCount = 0;
        int frontCount = 0;

        List<int> counts = new List<int>();

        return answer;
    }

    void OnClickStarCheck() {
        string str = string.Empty;
        Debug.Log("NotValid Level : " + str);
    }

    #endregion

    #region Common Handling

    /// <summary>
    /// These palette handlers set the colour or kind of block that `editCtrl` paints with. It
    /// shares `currentBlock` after `Init`.
    /// </summary>
    void OnClickRed() {
        currentBlock.ChangeTo(BLOCKCOLOR.RED);
    }

    void OnClickGreen() {
        currentBlock.ChangeTo(BLOCKCOLOR.GREEN);
    }

    void OnClickBlue() {
        currentBlock.ChangeTo(BLOCKCOLOR.BLUE);
    }

    void OnClickViolet() {
        currentBlock.ChangeTo(BLOCKCOLOR.VIOLET);
    }

    void OnClickOrange() {
        currentBlock.ChangeTo(BLOCKCOLOR.ORANGE);
    }

    void OnClickIvy() {
        currentBlock.ChangeToIvy();
    }

    void OnClickIce() {
        currentBlock.ChangeToIce();
    }

    /// <summary>
    /// Saves the board over the current level first; `levelIndex` is 1-based, so it is converted to
    /// a 0-based slot. Only after a successful save does it publish the reloaded package and level
    /// and open PlayScene, with the hint button and drop animation off.
    /// </summary>
    void OnClickPlay() {
        //Save and play
        //exchange data

        if (Save(conditions.levelIndex - 1, "update")) {
            LoadPackage(conditions.packageName);
            level = editPackage.levels[conditions.levelIndex - 1];
            LoadLevel();

            DataContainer<Root>.Data.currentPackage = editPackage;
            DataContainer<Root>.Data.currentLevel = level;

            Dictionary<string, object> args = new Dictionary<string, object>();
            args.Add("level", level);
            args.Add("playhintBtn", false);
            args.Add("playDropAnimation", false);

            Scene.ChangeTo("PlayScene", args);
        }
    }

    void OnClickClear() {
        editCtrl.Init();
    }

    void OnEscape() {
        // Shows a yes/no system alert, and only a confirming answer leaves for MainScene.
        Platform.SystemAlert(
            "경고",
            "정말로 나가겠습니까?",
            "네",
            "아니요",
            delegate (bool isOk) {
                Debug.Log(isOk);
                if (isOk) { Scene.ChangeTo("MainScene"); } else { }
            });
    }
    #endregion


    /// <summary>
    /// Builds Episode26 in folder A from chosen levels of Episode25 in folders B and C. Each
    /// position takes the numbered level from the folder named at the same position of
    /// `backStageType`. Both tables must have equal length; each has 30 entries.
    /// </summary>
    void DataTuning() {
        string bstr = File.ReadAllText("Assets/Data/text/B/Episode25_package.txt");
        Level[] bLevelArray = JsonReader.Deserialize<Level[]>(bstr);

        string cstr = File.ReadAllText("Assets/Data/text/C/Episode25_package.txt");
        Level[] cLevelArray = JsonReader.Deserialize<Level[]>(cstr);

        List<Level> sumLevelArray = new List<Level>();
        Debug.Log("bLevelArray.Count : " + bLevelArray.Length + " cLevelArray.Count : " + cLevelArray.Length);
        int[] storiesNumber = { 626, 627, 628, 629,
        632, 634, 635, 637, 617, 630, 619,
        630, 636, 639, 625, 627, 629, 615,
        621, 640, 637, 626, 638, 633, 631, 636, 628, 631, 633, 640};

        string[] backStageType = { "B","C","C","B",
        "C","B","B",    "C","B","C","B",
        "B","B","C","B","B","C","B",
        "B","C","B","C","C","B","B","C","B","C","C","B"};

        Level l = new Level();
        for (int i = 0, j = storiesNumber.Length; i < j; i++) {
            if (backStageType[i] == "B") {
                // The array index is the listed number minus 611, so 626 reads element 15.
                l = bLevelArray[storiesNumber[i] - 611];
            } else {
                l = cLevelArray[storiesNumber[i] - 611];
            }
            sumLevelArray.Add(l);
        }
        Debug.Log("sumLevelArray : " + sumLevelArray.Count);
        for (int i = 0, j = sumLevelArray.Count; i < j; i++) {
            Level target = sumLevelArray[i];

            Level org;

            if (backStageType[i] == "B") {
                org = bLevelArray[storiesNumber[i] - 611];
            } else {
                org = cLevelArray[storiesNumber[i] - 611];
            }

            Debug.Log("levelNumber : " + storiesNumber[i] + " result : " + (JsonWriter.Serialize(target) == JsonWriter.Serialize(org)));
        }


        // Levels are renumbered 1 to 30 by their new order before writing.
        for (int i = 0; i < sumLevelArray.Count; i++) {
            sumLevelArray[i].num = i + 1;
        }

        string str = JsonFx.Json.JsonWriter.Serialize(sumLevelArray);

        Debug.Log("write : " + "Assets/Data/text/A/Episode26_package.txt");
        File.WriteAllText("Assets/Data/text/A/Episode26_package.txt", str);
    }

    public void OnClickBack() {
        Scene.ChangeTo("MainScene");
    }
}
