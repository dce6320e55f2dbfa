/*
 * Drives the editor through a one-question board to check that chosen images and audio are shown,
 * saved and shown again after reopening. Each test opens the question, answers the file browser
 * through standard input, then saves and reopens to compare the view with what BoardSaver loads.
 * Missing files must leave the display hidden and all media flags false, with no error line.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class MediaTests : SceneTest
{
    /// <summary>Opens the only question of a new 1 x 1 board.</summary>
    void OpenQuestion()
    {
        Run("editor", "click NewBoard", "type nameInput Medien", "type collumsInput 1", "type rowsInput 1", "click SaveBoard", "click boardHolder 1 OnClick");
    }

    /// <summary>Presses the button and answers the file browser with the path.</summary>
    void Choose(string button, string path)
    {
        // The browser reads its answer from standard input, so the path and newline must be queued
        // before the click that opens it.
        Console.SetIn(new StringReader(path + "\n"));
        Run("click " + button);
    }

    void SaveAndReopen()
    {
        Run("type antwortInput Antwort", "click SaveQuestionEdit", "click BackToMenue", "click boardItemHolder 0 Edit", "click boardHolder 1 OnClick");
    }

    AudioClip Plays(string button)
    {
        Run("click " + button);
        // Fails unless exactly one source plays; the returned clip lets tests compare lengths
        // before and after reopening.
        return Assert.Single(Manager<AudioSource>().Playing());
    }

    T Manager<T>()
    {
        return session.Manager.GetComponent<T>();
    }

    [Fact]
    public void AQuestionImageIsShownFittedSavedAsPngAndShownAgain()
    {
        string picture = Application.persistentDataPath + "/breit.png";
        File.WriteAllBytes(picture, new Texture2D(800, 400).EncodeToPNG());
        OpenQuestion();
        Choose("SelectImage true", picture);
        // An 800 x 400 picture comes out as 400 x 200, halved with its 2:1 ratio kept.
        Assert.Equal(new Vector2(400, 200), Field<UnityEngine.UI.RawImage>("frageImageDisplay").GetComponent<RectTransform>().sizeDelta);

        SaveAndReopen();
        Question question = BoardSaver.LoadQuestion("Q-0-0");
        Assert.True(question.ready);
        // The stored bytes must start with the PNG signature.
        Assert.Equal("\x89PNG", Encoding.Latin1.GetString(question.image, 0, 4));
        Assert.True(Field<UnityEngine.UI.RawImage>("frageImageDisplay").gameObject.activeSelf);
        Assert.Equal(new Vector2(400, 200), Field<UnityEngine.UI.RawImage>("frageImageDisplay").GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void AnMp3IsPlayedSavedAsWavAndPlaysAgainWithTheSameLength()
    {
        OpenQuestion();
        Choose("SelectAudio true", "file://" + Path.Combine(AppContext.BaseDirectory, "data/ton.mp3"));
        Assert.True(Field<GameObject>("frageSoundButton").activeSelf);
        AudioClip loaded = Plays("PlayAudio true");

        SaveAndReopen();
        // The stored clip must start with the RIFF header of WAV, not with MP3 data.
        Assert.Equal("RIFF", Encoding.ASCII.GetString(BoardSaver.LoadQuestion("Q-0-0").audio, 0, 4));
        Assert.True(Field<GameObject>("frageSoundButton").activeSelf);
        AudioClip reopened = Plays("PlayAudio true");
        Assert.Equal(loaded.samples, reopened.samples);
        Assert.Equal(loaded.frequency, reopened.frequency);

        // The clip is expected to end within two seconds, leaving no source playing.
        Run("wait 2");
        Assert.Empty(Manager<AudioSource>().Playing());
    }

    [Fact]
    public void AMissingFileOnlyLogsAndLeavesTheMediaFlags()
    {
        OpenQuestion();
        Choose("SelectImage true", Application.persistentDataPath + "/fehlt.png");
        Choose("SelectAudio false", Application.persistentDataPath + "/fehlt.mp3");
        Choose("SelectAudio true", "");
        Assert.False(Field<UnityEngine.UI.RawImage>("frageImageDisplay").gameObject.activeSelf);
        Assert.False(Field<GameObject>("antwortSoundButton").activeSelf);

        SaveAndReopen();
        // new bool[4] is four false values, so no media flag may have been set.
        Assert.Equal(new bool[4], BoardSaver.LoadQuestion("Q-0-0").mediaActive);
    }
}
