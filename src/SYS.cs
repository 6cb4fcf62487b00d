/*
 * Handles scene changes, generic show and hide helpers for UI buttons, the end-of-game check, and
 * lookups that turn unit codes into service names and range sizes. GameStatus decides loss or win
 * from the Country table and records it in iGameStatus. MsgBtnFullColActive and BtnFullColActive
 * use the one-shot flags iMsgColActive and iColActive to skip hiding the full-screen collider
 * once. IniRangeRader writes both the range sprite's scale and GOR.g_fRadeRange, keeping the two
 * in step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SYS : MonoBehaviour
{
    public GOR GOR;
    //状态 0进行游戏,1灭亡,2胜利
    public int iGameStatus;
    /// <summary>
    /// When nonzero, the next matching button handler keeps goColFullScreen active and resets the
    /// flag to 0 instead.
    /// </summary>
    public int iMsgColActive;
    public int iColActive;

    public GameObject ui_loading;
    public GameObject[] ui_mainButtomMenuGroup;
    public GameObject[] ui_mainButtomMenuChildGroup;

    public void LoadMenu()
    {
        ui_loading.SetActive(true);
        SceneManager.LoadScene("Start");
    }

    public void LoadMain()
    {
        ui_loading.SetActive(true);
        SceneManager.LoadScene("Main");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void GSetTrue(GameObject GO)
    {
        GO.SetActive(true);
    }

    public void GSetFalse(GameObject GO)
    {
        GO.SetActive(false);
    }

    public void GSetActive(GameObject GO)
    {
        // Toggles by the object's own active flag, not by whether it is visible in the hierarchy.
        GO.SetActive(!GO.activeSelf);
    }

    public void GSetFalseALL(GameObject GO)
    {
        // Only direct children are hidden; the parent and deeper descendants keep their own flags.
        for (int i = 0; i < GO.transform.childCount; i++)
        {
            GameObject childGO = GO.transform.GetChild(i).gameObject;
            childGO.SetActive(false);
        }
    }

    //主下部菜单组
    public void MainButtomMenuGroup(GameObject GO)
    {
        // GO is activated after the whole group is hidden, so it ends up active even when it is
        // one of the array entries.
        int tArrLength = ui_mainButtomMenuGroup.Length;
        for (int i = 0; i < tArrLength; i++)
        {
            ui_mainButtomMenuGroup[i].SetActive(false);
        }
        GO.SetActive(true);
    }

    //主下部菜单子组
    //用于区分 军队菜单群
    public void MainButtomMenuChildGroup(GameObject GO)
    {
        int tArrLength = ui_mainButtomMenuChildGroup.Length;
        for (int i = 0; i < tArrLength; i++)
        {
            ui_mainButtomMenuChildGroup[i].SetActive(false);
        }
        GO.SetActive(true);
    }

    //游戏状态检测
    public void GameStatus()
    {
        // Order matters: a missing player row counts as a loss before any win is tested. With the
        // player alive, it is a win when no other country remains, or when every remaining country
        // shares the player's nonzero alliance. Either end state also raises the full-screen
        // collider.
        GOR.ISE.db.Open();

        GOR.ISE.DBCR("SELECT CountryID FROM Country Where CountryID=" + GOR.iPlayerCountryID);
        if (!GOR.ISE.dbReader.Read())
        {
            GOR.ui_gameOver.SetActive(true);
            GOR.goColFullScreen.SetActive(true);
            iGameStatus = 1;
        }
        else
        {
            GOR.ISE.DBCR("SELECT CountryID FROM Country Where CountryID!=" + GOR.iPlayerCountryID);
            if (!GOR.ISE.dbReader.Read())
            {
                GOR.ui_gameWin.SetActive(true);
                GOR.goColFullScreen.SetActive(true);
                iGameStatus = 2;
            }
            else
            {
                GOR.ISE.DBCS("SELECT Alliance FROM Country where CountryID=" + GOR.iPlayerCountryID);
                int tAlliance = System.Convert.ToInt16(GOR.ISE.sqlObj);
                GOR.ISE.DBCR("SELECT Alliance FROM Country Where Alliance!=" + tAlliance + " limit 1");
                // An alliance of 0 never wins this way; short-circuiting then skips reading the
                // query result.
                if ((tAlliance != 0) && (!GOR.ISE.dbReader.Read()))
                {
                    GOR.ui_gameWin.SetActive(true);
                    GOR.goColFullScreen.SetActive(true);
                    iGameStatus = 2;
                }
                else
                {
                    iGameStatus = 0;
                }
            }
        }
        GOR.ISE.db.Close();
    }

    public void MsgBtnFullColActive()
    {
        if (iMsgColActive == 0)
        {
            GOR.goColFullScreen.SetActive(false);
        }
        else
        {
            iMsgColActive = 0;
        }
    }

    public void BtnFullColActive()
    {
        if (iColActive == 0)
        {
            GOR.goColFullScreen.SetActive(false);
        }
        else
        {
            iColActive = 0;
        }
    }

    /// <summary>
    /// With t = 0 the letter code s is mapped; otherwise t is bucketed in blocks of five. For
    /// example, t = 12 falls in 11 to 15 and gives Forces, anything at or below 5 gives Army, and
    /// anything above 25 gives Transport. An unmatched letter returns a single space.
    /// </summary>
    public string sGetServices(int t, string s)
    {
        string rs = " ";
        //从工厂获取兵种列表
        if (t == 0)
        {
            switch (s)
            {
                case "A":
                    rs = "Army";
                    break;
                case "R":
                    rs = "Armor";
                    break;
                case "F":
                    rs = "Forces";
                    break;
                case "N":
                    rs = "Navy";
                    break;
                case "S":
                    rs = "Submarine";
                    break;
                case "T":
                    rs = "Transport";
                    break;
            }
        }
        else
        {
            if (t <= 5)
            {
                rs = "Army";
            }
            else if (t <= 10)
            {
                rs = "Armor";
            }
            else if (t <= 15)
            {
                rs = "Forces";
            }
            else if (t <= 20)
            {
                rs = "Navy";
            }
            else if (t <= 25)
            {
                rs = "Submarine";
            }
            else
            {
                rs = "Transport";
            }
        }
        return rs;
    }

    /// <summary>
    /// The range is the base radius 2.04 times the chosen scale: Army or Armor give 1.02, Air Force
    /// and Transport give 3.06, and any other string, such as Navy, gives 2.04.
    /// </summary>
    public void IniRangeRader(string s)
    {
        float iR = 2.04f;
        float rScale1 = 0.5f;
        float rScale2 = 1.5f;
        float rScale3 = 1.5f;

        if (s == "Army" || s == "Armor")
        {
            GOR.sp_rangeRader.transform.localScale = new Vector3(rScale1, rScale1, 1);
            GOR.g_fRadeRange = iR * rScale1;
        }
        else if (s == "Air Force")
        {
            GOR.sp_rangeRader.transform.localScale = new Vector3(rScale2, rScale2, 1);
            GOR.g_fRadeRange = iR * rScale2;
        }
        else if (s == "Transport")
        {
            GOR.sp_rangeRader.transform.localScale = new Vector3(rScale3, rScale3, 1);
            GOR.g_fRadeRange = iR * rScale3;
        }
        else//Navy, Submarine
        {
            GOR.sp_rangeRader.transform.localScale = new Vector3(1, 1, 1);
            GOR.g_fRadeRange = iR;
        }
    }
}
