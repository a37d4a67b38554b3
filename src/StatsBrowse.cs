using UnityEngine;

/// <summary>
/// Shows one level's records (Map.Stats) at a time; Click steps to the next or previous level and
/// wraps around at both ends.
/// </summary>
public class StatsBrowse : MonoBehaviour
{
	public TextMesh myTitle;
	public TextMesh myText;
	private string[] levels = {"tutorial","desert","winter","coast","peaks","dtroit","vegas"};
	private int index;

	void OnEnable()
	{
		Refresh();
	}

	public void Click(int suunta)
	{
		index = (index + (suunta < 0 ? -1 : 1) + levels.Length) % levels.Length;
		if(SoundManager.Instance != null)
		{
			SoundManager.Instance.MenuSelection();
		}
		Refresh();
	}

	void Refresh()
	{
		if(GameManager.Instance == null)
		{
			return;
		}
		if(myTitle != null)
		{
			myTitle.text = GameManager.Instance.getMapNickname(levels[index]).ToUpper();
		}
		Map map = GameManager.Instance.getMap(levels[index]);
		if(myText != null)
		{
			myText.text = map != null ? map.Stats() : string.Empty;
		}
	}
}
