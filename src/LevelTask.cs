/// <summary>
/// Holds a task description and whether it is achieved, both given to the constructor.
/// </summary>
public class LevelTask {
	public string description;
	public bool achieved=false;

	public LevelTask (string desc,bool ach){
		description = desc;
		achieved=ach;
	}
}
