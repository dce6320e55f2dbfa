/*
 * Holds one question as BoardSaver serializes it, with categorie and index forming its file name
 * and media kept as raw byte arrays.
 */
using System;

[Serializable]
public class Question
{
    public int categorie;
    public int index;
    public bool ready;
    public int wert;
    public int type;
    public bool[] mediaActive;
    public string question;
    public string[] lineup;
    public byte[] image;
    public byte[] audio;
    public string answer;
    public byte[] answerImage;
    public byte[] answerAudio;
    public int[] coords;
}
