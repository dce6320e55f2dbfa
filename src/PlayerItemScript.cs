using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player row on the game screen. Every action is forwarded, with this row's playerIndex, to
/// the SpielManager on the object tagged Manager.
/// </summary>
public class PlayerItemScript : MonoBehaviour
{
    public int playerIndex;
    public Image background;
    public TMP_Text nameText;
    public TMP_Text punkte;
    public TMP_InputField punkteInput;
    public GameObject givePointsBtn;

    public void InputChanged()
    {
        // The field text is parsed as a whole number on every change; an empty field or a lone
        // minus sign while typing passes nothing on.
        if (int.TryParse(punkteInput.text, out int punkte))
            GameObject.FindGameObjectWithTag("Manager").GetComponent<SpielManager>().PunkteChanged(playerIndex, punkte);
    }
    public void LockBuzzer()
    {
        GameObject.FindGameObjectWithTag("Manager").GetComponent<SpielManager>().LockBuzzer(playerIndex);
    }
    public void GivePoints()
    {
        GameObject.FindGameObjectWithTag("Manager").GetComponent<SpielManager>().GivePoints(playerIndex);
    }
}
