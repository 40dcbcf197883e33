/// <summary>
/// Lazily created singleton holding which screen is active, GRID or DETAIL. It starts on GRID, and
/// Grid and Detail check it before acting on input.
/// </summary>
public class Home {
	private static Home instance;
	
	public static readonly int GRID = 0;
	public static readonly int DETAIL = 1;
	
	private int position;
	
	private Home() {
		this.position = GRID;
	}
	
	public int Position {
        get { return this.position; }
        set { this.position = value;}
    }
	
	public static Home State {
        get{
            if (instance == null) {
                instance = new Home();
            }
            return instance;
        }
    }
}
