/*
 * Shows one board entry with a name and a background color; clicking it sends the displayed name
 * to the IManager on the object tagged Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoardItemScript : MonoBehaviour
{
    [SerializeField] private TMP_Text boardNameTxt;
    [SerializeField] private Image background;

    public void SetUp(string _boardName, Color _color)
    {
        boardNameTxt.text = _boardName;
        background.color = _color;
    }

    public void Edit()
    {
        GameObject.FindGameObjectWithTag("Manager").GetComponent<IManager>().BoardClick(boardNameTxt.text);
    }
}
