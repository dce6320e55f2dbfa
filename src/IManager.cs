/// <summary>
/// The scene's manager, which the board's buttons call through the object tagged Manager:
/// CreateScript in the editor and SpielManager in the game.
/// </summary>
public interface IManager
{
    void QuestionClick(int collum, int row);
    void BoardClick(string name);
    void CategorieClick(int collum);
}
