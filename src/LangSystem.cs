/*
 * Public string arrays hold localized messages for GDP, policies, army purchase and movement,
 * combat, alliances and cities. Nothing here reads them. The history texts in LangHistory are read
 * by language index GOR.iL, and these arrays are laid out the same way, one array per message.
 */
using UnityEngine;

/// <summary>
/// Lang system.
/// </summary>
public class LangSystem : MonoBehaviour
{
	public string[] MsgGDP1;
	public string[] MsgGDP2;
	/// <summary>
	/// Titles for the L, A, I, B and S policy areas. Each has a matching text array of the same
	/// letter below.
	/// </summary>
	public string[] PolicyLTitle;
	public string[] PolicyATitle;
	public string[] PolicyITitle;
	public string[] PolicyBTitle;
	public string[] PolicySTitle;
	public string[] PolicyL;
	public string[] PolicyA;
	public string[] PolicyI;
	public string[] PolicyB;
	public string[] PolicyS;
	public string[] ArmyBuyOK;
	public string[] ArmyBuyNoMoney;
	public string[] ArmyBuy1;
	public string[] ArmyBuy2;
	public string[] Popularity;
	public string[] Livelihood;
	public string[] Agriculture;
	public string[] Industry;
	public string[] Business;
	public string[] Income;
	public string[] CityAlliance;
	public string[] Number;
	public string[] Production;
	/// <summary>
	/// Refusal messages shown when an army move cannot be carried out.
	/// </summary>
	public string[] ArmysMoveNo;
	public string[] ArmysMoveNoLand;
	public string[] ArmyMNoSea;
	public string[] ArmyMNoLand;
	public string[] ArmyMNoWay;
	public string[] ArmyMToClose;
	public string[] ArmyMTooFar;
	public string[] Attack;
	public string[] Garrisoned;
	public string[] AttackCityWin;
	public string[] Total;
	public string[] ArmyTransportNoZeroLv;
	/// <summary>
	/// Alliance status, joining, leaving and dissolving messages.
	/// </summary>
	public string[] NoAlliance;
	public string[] HaveAlliance;
	public string[] AllianceJoinWarring;
	public string[] AllianceJoinFail;
	public string[] AllianceJoinSuccess;
	public string[] AllianceDissolve;
	public string[] AllianceQuit;
	public string[] NoMoreAlliance;
	public string[] AllianceMoneyEd;
	public string[] AIOperation;
	public string[] CityArmyFull;
	public string[] ColonysResumeSuccess;
	public string[] TakeOver;
	public string[] City;
}
