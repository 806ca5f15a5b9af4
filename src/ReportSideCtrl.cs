using System.Text;
using UnityEngine;

/// <summary>
/// One side of a battle report in BattleReportCtrl: the city of the player on that camp
/// (BattleReport.CAMP_OFFENSE or CAMP_DEFENSE), its general, and each army as taken into battle
/// and lost.
/// </summary>
public class ReportSideCtrl : MonoBehaviour {

	public SpriteText cityName;

	public SimpleSprite generalIcon;

	public SpriteText generalName;

	public SpriteText generalLevel;

	public SpriteText generalLife;

	public SpriteText armyText;

	/// <summary>
	/// A camp with no player in the report leaves every text empty. Each army is one line,
	/// "name : lost/taken".
	/// </summary>
	public void Init(BattleReport report, int camp) {
		ExpPlayer player = report.GetExpPlayerByCamp(camp);
		if (player == null) {
			cityName.Text = generalName.Text = generalLevel.Text = generalLife.Text = armyText.Text = string.Empty;
			return;
		}
		cityName.Text = player.CityName;
		generalName.Text = player.GeneralName;
		generalLevel.Text = System.Convert.ToString(player.genralLevel);
		generalLife.Text = player.generalHpNow + "/" + player.generalHpMax;
		Texture2D t = Resources.Load("general/icon/" + player.GeneralAvatar) as Texture2D;
		generalIcon.renderer.materials[0].mainTexture = t;
		generalIcon.SetUVs(new Rect(0, 0, 1, 1));
		StringBuilder builder = new StringBuilder();
		foreach (ReportArmy army in player.ArmyList) {
			builder.Append(army.Name + " : " + army.LoseCount + "/" + army.ExpCount + "\n");
		}
		armyText.Text = builder.ToString();
	}
}
