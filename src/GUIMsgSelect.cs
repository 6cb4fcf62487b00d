/*
 * Carries out a pending confirmation: the caller stores a mode in e, a ready SQL statement in str,
 * and the service tab or alliance index. ButtonTrue then runs the matching update, which executes
 * str between Open and Close and shows a message in GOR's message panel.
 */
using UnityEngine;

public class GUIMsgSelect : MonoBehaviour {

    public GOR GOR;
    public GUIArmament GUIArmament;

    public int e;
    public string str;

    public int iBuyServices;
    public int iAlliance;

    /// <summary>
    /// Only e = 1 (buy) and e = 2 (alliance) do anything.
    /// </summary>
    public void ButtonTrue()
    {
        switch (e)
        {
            case 1:
                BuyArmysUpdate(iBuyServices);
                break;
            case 2:
                AllianceJoinUpdate(iAlliance);
                break;
            default:
                break;
        }
        
    }

    //-購買軍隊-
    public void BuyArmysUpdate(int iBuyServices)
    {
        GOR.ISE.db.Open();
        GOR.ISE.DBCN(str);
        GOR.ISE.db.Close();

        GOR.text_msg.text = GOR.LangSystem.ArmyBuyOK[GOR.iL];
        GOR.ui_msg.SetActive(true);
        GOR.goColFullScreen.SetActive(true);
        
        GOR.IniMain.IniDataPlay();

        GUIArmament.MenuSwitch(iBuyServices);
    }

    //-加入聯盟-
    public void AllianceJoinUpdate(int iAlliance)
    {
        GOR.ISE.db.Open();
        //聯盟ID改變 精打細算(8)：0->1, 科技樂園(9)：0->2 ,生存遊戲(10)：0->3
        GOR.ISE.DBCN(str);

        // Every Map row of the player's country gets the new alliance index.
        GOR.ISE.DBCN("UPDATE Map SET Alliance=" + iAlliance + " where  CountryID =" + GOR.iPlayerCountryID);

        GOR.ISE.db.Close();
        
        // Credit defaults to 2 when nothing is saved; quitting lowers it by one, so a first quit
        // stores 1.
        int credit = PlayerPrefs.GetInt("PlayerCredit", 2);

        //iAlliance=0則為退出聯盟
        if (iAlliance == 0)
        {
            GOR.img_playerAllianceFlag.gameObject.SetActive(false);
            GOR.text_msg.text = GOR.LangSystem.AllianceQuit[GOR.iL];
            PlayerPrefs.SetInt("PlayerCredit", credit - 1);
        }
        else
        {
            GOR.img_playerAllianceFlag.gameObject.SetActive(true);
            GOR.text_msg.text = GOR.LangSystem.AllianceJoinSuccess[GOR.iL];

            GOR.img_playerAllianceFlag.sprite = GOR.img_allianceFlag[iAlliance];
        }

        GOR.ui_msg.SetActive(true);
        GOR.goColFullScreen.SetActive(true);
    }
}
