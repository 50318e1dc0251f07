/*
 * Covers the settings and menu scripts: mixer volume, resolution and fullscreen, key rebinding,
 * scene-driven music, a sample dropdown and two TextMeshPro input validators. Most tests build one
 * settings object, call its handlers directly and check engine state or UI text. The music tests
 * use Music to register a scene holding an AudioManager with seven one-second clips, load it, and
 * follow clip changes as static game flags change.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void VolumeSetsTheMixerFromTheSlider()
    {
        var mixer = new AudioMixer();
        Sound sound = null;
        Host.Build(() => sound = Make.Obj("Settings").Add<Sound>(s => s.audioMixer = mixer));
        var slider = sound.gameObject.Add<Slider>(s => { s.minValue = -80; s.maxValue = 0; s.value = -20; });
        sound.SetVolume(slider.value);
        // The slider value -20 must reach the mixer parameter "Volume" unchanged.
        Assert.True(mixer.GetFloat("Volume", out float v) && v == -20);
    }

    [Fact]
    public void VideoListsEachSizeOnceLargestFirstAndAppliesThem()
    {
        // The two 1280x720 entries differ only in refresh rate, so the dropdown must list that
        // size once.
        Host.Resolutions = new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 144 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        Video video = null;
        Host.Build(() => video = Make.Obj("Settings").Add<Video>(v => v.resolutionDropdown = v.gameObject.Add<Dropdown>()));
        Host.Step();
        Assert.Equal(new[] { "1920x1080", "1280x720" }, video.resolutionDropdown.options.Select(o => o.text));
        // Index 1 picks 1280x720 in exclusive fullscreen; after switching to windowed, the next
        // resolution change must stay windowed.
        video.SetResolution(1);
        Assert.Equal((1280, 720, FullScreenMode.ExclusiveFullScreen), (Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreenMode));
        video.SetFullScreen(false);
        Assert.False(Screen.fullScreen);
        video.SetResolution(0);
        Assert.Equal((1920, FullScreenMode.Windowed), (Screen.currentResolution.width, Screen.fullScreenMode));
    }

    [Fact]
    public void KeyRebindingStoresTheNextTypedKey()
    {
        GameObject jump = null, other = null;
        Host.Build(() => { jump = Make.Obj(name: "Jump_Button"); jump.Add<KeyBidding>(); other = Make.Obj(name: "Back"); other.Add<KeyBidding>(); });
        Host.Step();
        // Clicking a button named "Jump_Button" starts a rebind, and the next typed key replaces
        // the stored "Jump" value.
        Host.Click(jump);
        Host.Step();
        Assert.Equal("Jump", KeyBidding.Jump);
        Host.Type("x");
        Host.Step();
        Assert.Equal("x", KeyBidding.Jump);
        // Clicking "Back" starts no rebind, so typing "y" leaves every binding as it was, with
        // Forward "z" and Left "q".
        Host.Click(other);
        Host.Type("y");
        Host.Run(0.1f);
        Assert.Equal(("x", "z", "q"), (KeyBidding.Jump, KeyBidding.Forward, KeyBidding.Left));
    }

    AudioSource source;
    AudioClip[] clips;

    void Music(string scene)
    {
        // Each of the seven clips lasts 1 s, so playlist changes show up after short runs.
        clips = Enumerable.Range(0, 7).Select(i => Host.Clip("track" + i, 1)).ToArray();
        Host.AddScene(scene, () => Make.Obj("Music").Add<AudioManager>(a => { a.playlist = clips; source = a.audioSource = a.gameObject.Add<AudioSource>(); }));
        Host.Load(scene);
        Host.Step();
    }

    [Fact]
    public void MusicFollowsTheSceneTheFightsGameOverAndTheGate()
    {
        Music("MainMenu");
        // The main menu plays clip 5, and level one starts on clip 0 and moves within clips 0 and
        // 1.
        Assert.Same(clips[5], source.clip);
        Music("Niveau 1");
        Assert.Same(clips[0], source.clip);
        Host.Run(1.1f);
        Assert.Contains(source.clip, clips.Take(2));
        // Entering the boss zone switches to clip 2 or 3, which keeps playing during the fight.
        Boss1.isInZone = true;
        Host.Step();
        var fight = source.clip;
        Assert.Contains(fight, new[] { clips[2], clips[3] });
        Host.Run(0.5f);
        Assert.Same(fight, source.clip);
        // Game over switches to clip 4.
        GameOver.isGameOver = true;
        Host.Step();
        Assert.Same(clips[4], source.clip);
        Host.Run(0.5f);
        Boss1.isInZone = false;
        GameOver.isGameOver = false;
        // The gate does not cut clip 4 off at once; clip 6 is playing 0.6 s later.
        FinalGate.AsBeenActivate = true;
        Host.Step();
        Assert.Same(clips[4], source.clip);
        Host.Run(0.6f);
        Assert.Same(clips[6], source.clip);
    }

    [Fact]
    public void DropdownSampleShowsBothValuesOrAnError()
    {
        DropdownSample sample = null;
        Host.Build(() => sample = Make.Obj("Sample").Add<DropdownSample>());
        // The dropdown and text fields are private, so they are set through reflection.
        var fields = typeof(DropdownSample).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var text = sample.gameObject.Add<TextMeshProUGUI>();
        var without = sample.gameObject.Add<TMP_Dropdown>(d => d.value = 2);
        // A value of -1 on the placeholder dropdown counts as no selection and produces the error
        // text.
        var with = sample.gameObject.Add<TMP_Dropdown>(d => d.value = -1);
        fields.Single(f => f.Name == "text").SetValue(sample, text);
        fields.Single(f => f.Name == "dropdownWithoutPlaceholder").SetValue(sample, without);
        fields.Single(f => f.Name == "dropdownWithPlaceholder").SetValue(sample, with);
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        with.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);
    }

    /// <summary>
    /// Feeds each character through Validate with a shared text and caret, as typing would, and
    /// returns the accepted text.
    /// </summary>
    static string TypeAll(TMP_InputValidator v, string keys)
    {
        string text = "";
        int pos = 0;
        foreach (char c in keys) v.Validate(ref text, ref pos, c);
        return text;
    }

    [Fact]
    public void ValidatorsTakeDigitsOnlyAndFormatPhoneNumbers()
    {
        Assert.Equal("123", TypeAll(ScriptableObject.CreateInstance<TMP_DigitValidator>(), "1a2-3"));
        var phone = ScriptableObject.CreateInstance<TMP_PhoneNumberValidator>();
        // Letters are dropped and the ten digits are formatted as "(555) 123-4567".
        Assert.Equal("(555) 123-4567", TypeAll(phone, "555x1234567"));
        string text = "(555";
        int pos = 4;
        // Validate returns the accepted character and inserts ") " before it, moving the caret
        // from 4 to 7. A rejected character returns 0.
        Assert.Equal('1', phone.Validate(ref text, ref pos, '1'));
        Assert.Equal(("(555) 1", 7), (text, pos));
        Assert.Equal((char)0, phone.Validate(ref text, ref pos, 'b'));
    }
}
