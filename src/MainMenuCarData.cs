/// <summary>
/// The car the player picked to show in the main menu, as its index in CarsDataCollection.
/// </summary>
public class MainMenuCarData
{
    public int carIndex;
}
