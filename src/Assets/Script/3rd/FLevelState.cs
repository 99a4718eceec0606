/// <summary>
/// Pairs a level id with its ELevelState.
/// </summary>
public class FLevelState {
	public int levelId;
	public ELevelState state;

    public FLevelState() {

    }

    public FLevelState(int id, ELevelState s) {
		levelId = id;
		state = s;
	}
}
