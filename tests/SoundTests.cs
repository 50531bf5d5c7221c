/*
 * Tests the sound manager through its static Sound calls and the components that play sounds.
 * Start resets World and sets all three channel volumes to 1, since those statics outlive a test.
 * Playing collects the AudioSources now playing, optionally by clip name, and PlayingOne asserts
 * there is exactly one. The tests cover dialog timing against clip length, fade-outs, a
 * crossfading music chain that starts over, channel volumes reaching live sources, and the
 * processor's play modes with a playlist that doesn't repeat.
 */
using System.Linq;
using App.Controllers.Dialogs;
using App.Data;
using App.Models;
using Unity.Components.SoundsManager;
using UnityEngine;
using Xunit;

// The sound manager's channels, fades and chains through the scripts that play sounds.
public class SoundTests
{
    const string Voice = "Intro";

    static void Start()
    {
        World.Reset();
        Sound.UIVolume = Sound.VoiceVolume = Sound.MusicVolume = 1f;
    }

    static AudioSource[] Playing(string clipName = null)
    {
        // A null clipName matches every playing source.
        return Object.FindObjectsOfType<AudioSource>()
            .Where(s => s.isPlaying && (clipName == null || s.clip.name == clipName)).ToArray();
    }

    static AudioSource PlayingOne(string clipName)
    {
        return Assert.Single(Playing(clipName));
    }

    [Fact]
    public void VoiceKeepsDialogsWaitingForTheClipLength()
    {
        Start();
        var model = new Model();
        var data = new StaticData();
        data.Settings = new Settings();
        var dialog = new Dialog { Id = Voice };
        // "Intro" has no duration set, so its voice clip sets the length. "Silent" has NoSound and
        // lasts Duration 2.
        data.Dialogs = new System.Collections.Generic.List<Dialog> { dialog, new Dialog { Id = "Silent", Duration = 2, NoSound = true } };
        var dialogs = new GameObject("Dialogs").AddComponent<DialogsManager>();
        dialogs.Init(model, data);

        // The voice is already playing right after StartCoroutine, so PlayingOne finds it before
        // any frame has run.
        dialogs.StartCoroutine(dialogs.PlayFromToDialogs(Voice, "Silent"));
        var voice = PlayingOne(Voice);
        // At 0.95 s the clip hasn't ended, so the dialog is still current.
        EngineHost.Run(0.95f);
        Assert.Same(dialog, model.CurrentDialog);
        Assert.True(voice.isPlaying);

        // The clip's second, then the break between voiced lines.
        Assert.True(EngineHost.RunUntil(() => model.CurrentDialog != dialog, 1f));
        // The switch lands between 1 s plus the settings' break length and 1.3 s, and the voice's
        // source has been destroyed by then.
        Assert.InRange(Time.time, 1f + data.Settings.DialogSoundsBreakLength, 1.3f);
        Assert.True(voice == null);
        // The silent line after it lasts its own duration.
        Assert.False(EngineHost.RunUntil(() => model.CurrentDialog == null, 1.9f));
        Assert.True(EngineHost.RunUntil(() => model.CurrentDialog == null, 0.2f));
    }

    [Fact]
    public void FadeOutAndDestroyLowersTheVolumeToZeroAndRemovesTheSource()
    {
        Start();
        Sound.VoiceVolume = 0.8f;
        var voice = Sound.PlayVoice("Dialogs/" + Voice);
        var source = PlayingOne(Voice);
        // The voice channel at 0.8 sets the new source's volume to 0.8.
        Assert.Equal(0.8f, source.volume, 3);

        voice.FadeOutAndDestroy(0.5f);
        EngineHost.Run(0.25f);
        // At 0.25 s into a 0.5 s fade from 0.8, the volume lies between 0.3 and 0.5.
        Assert.InRange(source.volume, 0.3f, 0.5f);
        EngineHost.Run(0.3f);
        // By 0.55 s the source is destroyed, and the player's WhilePlaying enumerator ends at
        // once.
        Assert.True(source == null);
        Assert.False(voice.Player.WhilePlaying().MoveNext());

        // An unknown resource path gives null instead of a player.
        Assert.Null(Sound.PlayVoice("Dialogs/no such line"));
    }

    [Fact]
    public void GameplayMusicPlaysItsTracksInTurnCrossfadingAndStartsOver()
    {
        Start();
        Sound.MusicVolume = 0.4f;
        // The music chain plays at the music volume of 0.4 with a 0.8 s crossfade.
        var music = Sound.PlayChain(SoundConfig.Music, 0.8f);

        EngineHost.Run(0.4f);
        // At 0.4 s into the 0.8 s fade-in, Track1 is near half of 0.4.
        Assert.InRange(PlayingOne("Track1").volume, 0.15f, 0.25f);
        EngineHost.Run(1f);
        // At 1.4 s only one source plays, at the full 0.4.
        Assert.Equal(0.4f, Assert.Single(Playing()).volume, 3);

        // Track1 is 3 s long: Track2 comes in over its last 0.8 s while Track1 goes.
        EngineHost.Run(1.2f);
        // At 2.6 s both tracks are mid-fade, each well below 0.4.
        Assert.InRange(PlayingOne("Track1").volume, 0.05f, 0.35f);
        Assert.InRange(PlayingOne("Track2").volume, 0.05f, 0.35f);
        // At 3.4 s Track1 has ended and Track2 plays alone at 0.4.
        EngineHost.Run(0.8f);
        Assert.Equal(0.4f, Assert.Single(Playing("Track2")).volume, 3);
        Assert.Empty(Playing("Track1"));

        // The playlist has ended: Track1 again.
        EngineHost.Run(1.4f);
        Assert.Single(Playing("Track1"));

        // A 2 s fade-out followed by 2.2 s of frames leaves nothing playing and ends the chain's
        // player.
        music.FadeOutAndDestroy(2f);
        EngineHost.Run(2.2f);
        Assert.Empty(Playing());
        Assert.False(music.Player.WhilePlaying().MoveNext());
    }

    [Fact]
    public void ChannelVolumesReachTheSourcesOfEveryPlayer()
    {
        Start();
        Sound.UIVolume = 0.3f;
        Sound.VoiceVolume = 0.6f;
        Sound.MusicVolume = 0.9f;
        // Each component sends its clip to a channel: PlaySoundOnStart set to Music,
        // PlaySoundOnTrigger set to Voice, and AnimationEventListener to UI, as the volumes
        // asserted below show.
        var hit = (AudioClip)Resources.Load("UI/Oculus_Hit", typeof(AudioClip));
        var kiwok = (AudioClip)Resources.Load("UI/Oculus_Kiwok", typeof(AudioClip));
        var shot = (AudioClip)Resources.Load("UI/Oculus_NanoShot", typeof(AudioClip));

        var onStart = new GameObject("OnStart").AddComponent<PlaySoundOnStart>();
        onStart.Type = SourceType.Music;
        onStart.Clip = hit;
        var onTrigger = new GameObject("OnTrigger").AddComponent<PlaySoundOnTrigger>();
        onTrigger.Type = SourceType.Voice;
        onTrigger.Clip = kiwok;
        EngineHost.Step();
        Assert.Equal(0.9f, PlayingOne("Oculus_Hit").volume, 3);
        // The trigger sound waits for a collider. The Player's sphere at the origin overlaps the
        // trigger object, which also sits at the origin.
        Assert.Empty(Playing("Oculus_Kiwok"));

        var player = new GameObject("Player");
        player.AddComponent<SphereCollider>();
        EngineHost.Step();
        Assert.Equal(0.6f, PlayingOne("Oculus_Kiwok").volume, 3);

        new GameObject("Animated").AddComponent<AnimationEventListener>().PlaySound(shot);
        Assert.Equal(0.3f, PlayingOne("Oculus_NanoShot").volume, 3);

        // Changed volumes reach the sources already playing.
        Sound.UIVolume = 0.1f;
        Sound.VoiceVolume = 0.2f;
        Sound.MusicVolume = 0f;
        // Music set to 0 silences Oculus_Hit, yet its source still counts as playing.
        Assert.Equal(0f, PlayingOne("Oculus_Hit").volume, 3);
        Assert.Equal(0.2f, PlayingOne("Oculus_Kiwok").volume, 3);
        Assert.Equal(0.1f, PlayingOne("Oculus_NanoShot").volume, 3);
    }

    [Fact]
    public void ProcessorPlayModesAndPlaylistsWithoutRepeats()
    {
        Start();
        var source = new GameObject("Source").AddComponent<AudioSource>();
        // Three clips of 8000 mono samples at 8000 Hz, so each lasts 1 s.
        var clips = Enumerable.Range(0, 3).Select(i => AudioClip.Create("Clip" + i, 8000, 1, 8000, false)).ToList();

        // ClipPlayMode is combined as flags: the source loops and starts somewhere within the
        // clip.
        Unity.Components.SoundsManager.Core.Processor.PlaySound(source, clips[0], ClipPlayMode.Loop | ClipPlayMode.FromRandomPoint);
        Assert.True(source.isPlaying && source.loop);
        Assert.InRange(source.time, 0f, 0.5f);
        // Playing with None on the same source swaps the clip and turns looping off.
        Unity.Components.SoundsManager.Core.Processor.PlaySound(source, clips[1], ClipPlayMode.None);
        Assert.False(source.loop);

        var random = new Unity.Components.SoundsManager.Chains.RandomNotRepeat();
        // RandomNotRepeat hands out each of the three clips once, then gives null when all are
        // used.
        var first = new[] { random.GetNextTrack(clips), random.GetNextTrack(clips), random.GetNextTrack(clips) };
        Assert.Equal(3, first.Distinct().Count());
        Assert.Null(random.GetNextTrack(clips));
        random.Reset();
        // After Reset, the first pick differs from the last pick before it, so no clip plays twice
        // in a row across the reset.
        Assert.NotSame(first[2], random.GetNextTrack(clips));
    }
}
