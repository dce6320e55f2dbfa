/*
 * Saves and loads boards and their questions as binary-serialized files in a per-board folder
 * under persistentDataPath. The static path is shared state: SaveBoard or LoadBoard sets it to a
 * board's folder, and SaveQuestion and LoadQuestion build their file paths from it. One of the
 * first two must therefore run for the intended board before any question is saved or loaded.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// Stored as BoardInfo.BrainLag, and boardName also names the board's folder.
/// </summary>
[Serializable]
public class Board
{
    public string boardName;
    public bool finished;
    public bool[] ready;
    public float strafeMultiplier;
    public int doubleForLast;
    public int[] joker;
    public string[] categorieNames;
    public int rows;
}

public class BoardSaver : MonoBehaviour
{
    private static string path;

    /// <summary>
    /// Lets only Board and Question be deserialized; any other type name throws, and the load
    /// methods' catch turns that into null.
    /// </summary>
    private sealed class BoardBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(Board).FullName)
            {
                return typeof(Board);
            }
            if (typeName == typeof(Question).FullName)
            {
                return typeof(Question);
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }

    public static void SaveBoard(Board board)
    {
        path = Application.persistentDataPath + "/Boards/" + board.boardName;
        // Questions is created only together with a new board folder.
        if(!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
            Directory.CreateDirectory(path + "/Questions");
        }
        BinaryFormatter formatter = new BinaryFormatter();
        FileStream stream = new FileStream(path + "/BoardInfo.BrainLag", FileMode.Create);
        formatter.Serialize(stream, board);
        stream.Close();
    }

    public static void SaveQuestion(Question question)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Example: categorie 2 and index 3 give Q-2-3.BrainLag, and saving the same pair again
        // overwrites that file.
        FileStream stream = new FileStream(path + "/Questions/" + "Q-" + question.categorie.ToString() + "-" + question.index.ToString() + ".BrainLag", FileMode.Create);
        formatter.Serialize(stream, question);
        stream.Close();
    }

    /// <summary>
    /// Takes the board folder rather than the file, and keeps it in path even when the load fails.
    /// </summary>
    public static Board LoadBoard(string _path)
    {
        path = _path;
        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new BoardBinder();
            using FileStream stream = new FileStream(path + "/BoardInfo.BrainLag", FileMode.Open);
            Board loadedBoard = formatter.Deserialize(stream) as Board;
            stream.Close();
            return loadedBoard;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Expects a name without extension, such as Q-2-3, and looks for it in the folder last stored
    /// in path.
    /// </summary>
    public static Question LoadQuestion(string _name)
    {
        try
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new BoardBinder();
            using FileStream stream = new FileStream(path + "/Questions/" + _name + ".BrainLag", FileMode.Open);
            Question question = formatter.Deserialize(stream) as Question;
            stream.Close();
            return question;
        }
        catch (Exception)
        {
            return null;
        }
    }
}
