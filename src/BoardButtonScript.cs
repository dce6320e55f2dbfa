/*
 * Reports a click on a board cell, with its collum and row, to the IManager on the object tagged
 * Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BoardButtonScript : MonoBehaviour
{
    public TMP_Text wertTxt;
    public Image background;
    [HideInInspector]
    public int collum;
    [HideInInspector]
    public int row;

    public void OnClick()
    {
        GameObject.FindWithTag("Manager").GetComponent<IManager>().QuestionClick(collum, row);
    }

}
