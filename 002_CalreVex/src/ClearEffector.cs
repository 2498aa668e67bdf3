/// <summary>
/// Holds only the GameController reference passed at construction.
/// </summary>
public class ClearEffector
{
    private GameController levelController;

    public ClearEffector(GameController levelController)
    {
        this.levelController = levelController;
    }
}
