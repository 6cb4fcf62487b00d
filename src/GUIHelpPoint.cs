/*
 * Shows a help message in the current language: the key picks a localised string indexed by
 * GOR.iL, and the message panel opens even when the key matches no case, keeping the earlier text.
 */
using UnityEngine;

public class GUIHelpPoint : MonoBehaviour
{
    public GOR GOR;

    public void ShowHelpPointMsg(string sH)
    {
        switch (sH)
        {
            case "HelpDate":
                GOR.text_msg.text = GOR.LangHelp.HelpDate[GOR.iL];
                break;
            case "HelpIncome":
                GOR.text_msg.text = GOR.LangHelp.HelpIncome[GOR.iL];
                break;
            case "HelpMap":
                GOR.text_msg.text = GOR.LangHelp.HelpMap[GOR.iL];
                break;
            case "HelpNoActArmy":
                GOR.text_msg.text = GOR.LangHelp.HelpNoActArmy[GOR.iL];
                break;
            case "HelpMapSacle":
                GOR.text_msg.text = GOR.LangHelp.HelpMapSacle[GOR.iL];
                break;
            default:
                break;
        }
        GOR.ui_msg.SetActive(true);
    }
}
