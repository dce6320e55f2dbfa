/*
 * Reports a click on a category header, with its collum, to the IManager on the object tagged
 * Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeaderButtonScript : MonoBehaviour
{
    public TMP_Text nameText;
    public Image background;
    [HideInInspector]
    public int collum;

    public void OnClick()
    {
        GameObject.FindWithTag("Manager").GetComponent<IManager>().CategorieClick(collum);
    }
}
