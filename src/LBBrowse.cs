/*
 * Browses local leaderboards one board at a time, with boardTitles, boardNames and boardIDs read
 * as parallel arrays at the same index. In Update, input steps the index or toggles top-ten mode,
 * and each change reruns the UpdateMapName coroutine. That coroutine asks GameManager to write the
 * chosen board, plays a menu sound and updates the headings. Update also copies that board's text
 * into myText every frame.
 */
using UnityEngine;
using System.Collections;

public class LBBrowse : MonoBehaviour {
    public TextMesh myTitle;
    public TextMesh mySubtitle;
    public TextMesh myText; 
    public TextMesh myTops;
    
    public string mapName = "tutorial";

    private int index;
    private bool topsOnly;

    /// <summary>
    /// Entries at the same index describe one board, so all three arrays must stay equal in length
    /// and matching in order.
    /// </summary>
    private string[] boardTitles = new string[] {
        "Highest reward", "Highest reward","Highest reward","Highest reward",
        "Highest reward","Highest reward","Highest reward","Total job count",
        "Most efficient","Longest time"};
    private string[] boardNames = new string[] {
        "Global", "Devil's Plains", "Misty Fields", "Sunny Coast",
        "Martin's Valley", "Motor Bay", "Golden Sands", "Global",
        "Global","Arena"};
    private string[] boardIDs = new string[] {
        "reward_max", "reward_desert","reward_winter","reward_coast",
        "reward_peaks","reward_urban","reward_boulevard","robbery_total",
        "ratio_max","time_arena"};

    // Use this for initialization
    void Start() {
        StartCoroutine(UpdateMapName());
    }

    private void Refresh() {
        StartCoroutine(UpdateMapName());
    }

    /// <summary>
    /// Any value of zero or more steps forward. The index wraps, so forward from 9 goes to 0 and
    /// backward from 0 goes to 9.
    /// </summary>
    public void Click(int suunta) {
        if(suunta >= 0) {
            index++;
            if(index >= boardIDs.Length) {
                index = 0;
            }
        }
        else {
            index--;
            if(index < 0) {
                index = boardIDs.Length-1;
            }
        }
        
        Refresh();
    }

    IEnumerator UpdateMapName() {
        mapName = boardIDs[index];
        if(topsOnly) {
            GameManager.Instance.WriteLocalLeaderboardTops(mapName);
        }
        else {
            GameManager.Instance.WriteLocalLeaderboard(mapName);
        }
        Efektit();

        
        myTitle.text = boardTitles[index].ToUpper();
        yield return new WaitForEndOfFrame();

        if(topsOnly) {
            // The TOP10 tag uses rich text color markup and is appended only after the
            // end-of-frame wait.
            myTitle.text += " <color=#FF6600>(TOP10)</color>";
        }

        mySubtitle.text = "(" + boardNames[index].ToUpper() + ")";
    }

    private void Update() {
        if(GamepadManager.Instance.UpToggle() || GamepadManager.Instance.DownToggle()) {
            ToggleTops();
        }

        // Right is checked first, so pressing both directions in one frame steps forward.
        if(GamepadManager.Instance.RightTrigger() || GamepadManager.Instance.RightToggle()) {
            Click(1);
        }
        else if(GamepadManager.Instance.LeftTrigger() || GamepadManager.Instance.LeftToggle()) {
            Click(-1);
        }

        if(topsOnly) {
            myText.text = "" + GameManager.Instance.getLocalLeaderboardTops(mapName).ToUpper();
        }
        else {
            myText.text = "" + GameManager.Instance.getLocalLeaderboard(mapName).ToUpper();
        }        
    }

    private void ToggleTops() {
        topsOnly = !topsOnly;
        Refresh();
    }

    private void Efektit() {
        if(SoundManager.Instance != null) {
            SoundManager.Instance.MenuSelection();
        }
    }

}
