/// <summary>
/// Tuning screen opened by App.showParameterMenu; it only needs what Menu gives.
/// </summary>
public class ParameterMenu : Menu
{
}
