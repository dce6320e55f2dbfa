// Runs the start's scenes one at a time, in a temporary data folder under the de-DE culture.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected static readonly Color red = new Color(0.8f, 0.2f, 0.2f);
    protected static readonly Color green = new Color(0.15f, 0.6f, 0.15f);
    protected readonly StringWriter output = new StringWriter();
    protected readonly string boards;
    protected readonly Session session;

    protected SceneTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        boards = Application.persistentDataPath + "/Boards";
        Engine.Reset();
        Mirror.NetworkServer.Reset();
        session = new Session(output);
    }

    /// <summary>Runs the lines as typed into the start; none may end in an error.</summary>
    protected void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Assert.True(session.Run(line));
        }
        Assert.DoesNotContain("error:", output.ToString());
    }

    protected T Field<T>(string name)
    {
        return (T)Session.Field(session.Manager, name);
    }

    protected T Item<T>(string holder, int index)
    {
        return Field<Transform>(holder).GetChild(index).GetComponent<T>();
    }

    public void Dispose()
    {
        Directory.Delete(Application.persistentDataPath, true);
    }
}
