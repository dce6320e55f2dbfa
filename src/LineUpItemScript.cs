/*
 * Each lineup row's button adds another row through the CreateScript on the object tagged Manager.
 */
using TMPro;
using UnityEngine;

public class LineUpItemScript : MonoBehaviour
{
    public TMP_InputField lineUpInput;

    public void AddLineUp()
    {
        GameObject.FindGameObjectWithTag("Manager").GetComponent<CreateScript>().AddLineUp();
    }
}
