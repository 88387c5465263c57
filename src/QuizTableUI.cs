/*
 * Drives one quiz answer table. It tints its mesh through the material's _Color1/_Color2 and
 * _Value1/_Value2 values and switches between the order, result and chance panels. It keeps one
 * QuizRightanswer per player uid, plus a shared team panel in the team quiz scene. In that scene,
 * SetOrder and SetResult act only when every linked player has reported, counted by checkCount.
 * The static TeamOrder numbers tables across all instances in the order they complete. Hide resets
 * both counters, so it must run between rounds. Initialize must come before the other calls,
 * because it sets mainObj.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuizTableUI : MonoBehaviour
{
    public GameObject goOrder;
    public GameObject goResult;
    public GameObject goChance;
    public GameObject goRankIcon;
    public GameObject goCanceIcon;
    public UILabel lbAccumulateScore;
    public UILabel lbScore;
    public UISprite spOrder;
    public UISprite spRankIcon;
    public UISprite spCanceIcon;
    QuizRightanswerTeam rightanswerTeam;

    /// <summary>
    /// Static, so it is shared by every table. A reset from any table's Awake or Hide affects all
    /// of them.
    /// </summary>
    public static int TeamOrder { get; private set; }
    public MeshRenderer meshRenderer { get; private set; }
    public GameObject mainObj { get; private set; }
    Dictionary<uint, QuizRightanswer> rightanswers = new Dictionary<uint, QuizRightanswer>();

    float colorTime = 0.4f;
    int scintillationCount = 6;

    Color colorFirst = new Color32(0, 255, 215, 255);
    Color colorOrder = new Color32(0, 204, 85, 255);
    Color colorSuccess = new Color32(0, 170, 255, 255);
    Color colorFail = new Color32(215, 20, 20, 255);
    Color colorChance = new Color32(255, 90, 215, 255);

    int checkCount = 0;
    Vector3 resetPosition;
    Vector3 resetRotation;

    readonly string strOrder = "table_rank";
    readonly string strRank = "chance_icon_rank";
    readonly string strWinner = "result_rank_board_tag_trophy";

    void Awake()
    {
        // Clears the shared order number when a table is created.
        TeamOrder = 0;
        meshRenderer = GetComponentInParent<MeshRenderer>();
        // Without a parent MeshRenderer it returns early, and neither the score nor the first
        // color is set.
        if (meshRenderer == null)
        {
            Debug.LogError("QuizTableUI Not MeshRenderer!!");
            return;
        }

        SetAccumulateScore(0);
        meshRenderer.material.SetColor("_Color1", colorFirst);
    }

    void OnDestroy()
    {
        // The answer objects are parented under the transform given to AddLinkCharacter, not
        // necessarily under this object, so they are destroyed by hand.
        foreach (KeyValuePair<uint, QuizRightanswer> v in rightanswers)
        {
            if (v.Value != null)
                Destroy(v.Value.gameObject);
        }
    }

    public void Initialize(GameObject main, UIAtlas atlas)
    {
        mainObj = main;
        UISprite[] sprites = GetComponentsInChildren<UISprite>();
        foreach (UISprite sp in sprites)
        {
            sp.atlas = atlas;
        }

        // The team answer panel is created once, only in the team scene, and is parented under
        // mainObj.
        if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM && rightanswerTeam == null)
        {
            rightanswerTeam = Instantiate(Resources.Load("Quiz/QuizRightanswerTeam") as GameObject).GetComponent<QuizRightanswerTeam>();
            rightanswerTeam.transform.SetParent(mainObj.transform);
            rightanswerTeam.transform.localRotation = Quaternion.Euler(-90, -180, 0);
        }

        // _Value1 is the first-light switch that FirstLight toggles. It starts off, and Hide
        // clears the panels.
        meshRenderer.material.SetFloat("_Value1", 0.0f);
        Hide();
    }

    /// <summary>
    /// Captures mainObj's pose for ObjectShow. ObjectShow before this call moves the object to the
    /// zero vector.
    /// </summary>
    public void SetPosition()
    {
        resetPosition = mainObj.transform.position;
        resetRotation = mainObj.transform.eulerAngles;
    }

    public void ObjectShow()
    {
        mainObj.transform.position = resetPosition;
        mainObj.transform.eulerAngles = resetRotation;    
    }

    public void ObjectHide()
    {
        // Hides by moving the object far off along x, keeping its rotation.
        mainObj.transform.position = new Vector3(-99999, 0, 0);
    }

    public void AddLinkCharacter(uint uid, Transform tfParent)
    {
        QuizRightanswer answer = Instantiate(Resources.Load("Quiz/QuizRightanswer") as GameObject).GetComponent<QuizRightanswer>();
        answer.transform.SetParent(tfParent);
        answer.transform.localRotation = Quaternion.Euler(0, -180, 0);

        // Dictionary.Add throws on a uid that is already linked, so each uid is added once.
        rightanswers.Add(uid, answer);
        if (rightanswerTeam != null)
            rightanswerTeam.AddCharacter(uid);
    }

    public void RemoveCharacter(uint id)
    {
        if (!rightanswers.ContainsKey(id))
            return;

        Destroy(rightanswers[id].gameObject);
        rightanswers.Remove(id);
        // The table itself is destroyed when its last player leaves.
        if (rightanswers.Count <= 0)
            Destroy(mainObj);
    }

    public bool isTeamUser(uint id)
    {
        return rightanswers.ContainsKey(id);
    }

    public void SetRightanswerPanelDepth(int depth)
    {
        foreach(KeyValuePair<uint, QuizRightanswer> k in rightanswers)
        {
            k.Value.GetComponent<UIPanel>().depth = depth;
        }
        // In the team scene the shared panel takes the same depth.
        if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
            rightanswerTeam.GetComponent<UIPanel>().depth = depth;
    }

    public void RightanswerShow(uint id, EQuizType type, string rightanswer, bool isSuccess, bool isChance = false)
    {
        if (!rightanswers.ContainsKey(id))
            return;

        // With several players and no chance round, the shared team panel shows the answer.
        // Otherwise it is shown on the player's own panel.
        if (rightanswers.Count > 1 && !isChance)
        {
            rightanswerTeam.Show(id, type, rightanswer, isSuccess);
        }
        else
        {
            rightanswers[id].Show(type, rightanswer, isSuccess);
        }

    }

    public void StartBulb(uint id)
    {
        if (!rightanswers.ContainsKey(id))
            return;

        rightanswers[id].StartBulb();
    }

    public void SetAccumulateScore(uint score)
    {
        lbAccumulateScore.text = score.ToString();
    }

    public void Hide()
    {
        goOrder.SetActive(false);
        goResult.SetActive(false);
        goChance.SetActive(false);
        meshRenderer.material.SetFloat("_Value2", 0.0f);
        foreach(KeyValuePair<uint, QuizRightanswer> k in rightanswers)
        {
            k.Value.Hide();
        }

        checkCount = 0;
        TeamOrder = 0;
    }

    public void FirstLight(bool isOn)
    {
        meshRenderer.material.SetFloat("_Value1", isOn ? 1 : 0);
    }

    public bool SetOrder(int order)
    {
        if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
        {
            // Example with 3 players: the first two calls see 3 > 1 and 3 > 2 and return false.
            // The third call passes and takes the next shared TeamOrder, so the first table to
            // finish gets 1.
            if (rightanswers.Count > ++checkCount)
                return false;

            order = ++TeamOrder;
        }
        goOrder.SetActive(true);
        goResult.SetActive(false);
        goChance.SetActive(false);
        // The order number is appended to the sprite base name, so order 2 gives "table_rank2".
        spOrder.spriteName = strOrder + order;
        spOrder.MakePixelPerfect();

        meshRenderer.material.SetColor("_Color2", colorOrder);
        meshRenderer.material.SetFloat("_Value2", 1.0f);
        return true;
    }

    public void SetResult(int rank, int score, string chanceIconName = "")
    {
        // Chance results skip the team gate and show at once.
        if(chanceIconName == string.Empty)
        {
            if (SceneManager.NowScene == SCENE.INGAME_QUIZ_TEAM)
            {
                if (rightanswers.Count > ++checkCount)
                    return;
            }
        }
       
        goOrder.SetActive(false);
        goResult.SetActive(true);
        goChance.SetActive(false);

        if (chanceIconName == string.Empty)
        {
            goRankIcon.SetActive(true);
            goCanceIcon.SetActive(false);

            // A rank above 0 shows its rank icon in the success color. Zero or below hides the
            // icon and uses the fail color.
            if (rank > 0)
            {
                spRankIcon.enabled = true;
                spRankIcon.spriteName = strRank + rank;
                spRankIcon.MakePixelPerfect();
                meshRenderer.material.SetColor("_Color2", colorSuccess);
            }
            else
            {
                meshRenderer.material.SetColor("_Color2", colorFail);
                spRankIcon.enabled = false;
            }
        }
        else
        {
            goRankIcon.SetActive(false);
            goCanceIcon.SetActive(true);

            spCanceIcon.spriteName = chanceIconName;
            spCanceIcon.MakePixelPerfect();
            meshRenderer.material.SetColor("_Color2", colorChance);
        }
        meshRenderer.material.SetFloat("_Value2", 1.0f);

        // Only positive scores get a sign added. For example, 30 shows "+30", -10 keeps its own
        // "-10", and 0 shows "0".
        string sign = string.Empty;
        if (score > 0)
            sign += "+";
        lbScore.text = sign + score;
    }

    public void SetChance()
    {
        goOrder.SetActive(false);
        goResult.SetActive(false);
        goChance.SetActive(true);
    }

    public void SetWinner()
    {
        goOrder.SetActive(false);
        goResult.SetActive(true);
        goChance.SetActive(false);
        goRankIcon.SetActive(true);
        goCanceIcon.SetActive(false);

        // The score label is turned off here, and none of this class's other methods turns it back
        // on.
        lbScore.enabled = false;
        spRankIcon.enabled = true;
        spRankIcon.spriteName = strWinner;
        spRankIcon.MakePixelPerfect();
    }
}
