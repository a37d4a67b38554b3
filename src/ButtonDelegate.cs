/*
 * Forwards Press(suunta) to each of the stats, leaderboard and upgrade targets that is set. The
 * collider stays enabled only while the dependant button is active.
 */
using UnityEngine;

public class ButtonDelegate : MonoBehaviour {

	public StatsBrowse stats;
	public LBBrowse boards;
	public UpgradeButton upgButton;
	public ButtonScriptCS dependant;
	public BoxCollider colli;

	void Update()
	{
		if( colli != null && dependant != null )
		{
			// Runs every frame, so the collider follows the dependant button's state.
			colli.enabled = dependant.active;
		}
	}

	void Press( int suunta )
	{
		if( stats != null )
		{
			stats.Click( suunta );
		}
		if( boards != null )
		{
			boards.Click( suunta );
		}
		if( upgButton != null )
		{
			upgButton.Upgrade( suunta );
		}
	}
}
