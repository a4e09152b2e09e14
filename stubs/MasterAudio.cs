// Replacement for Master Audio (DarkTonic.MasterAudio), written from the game's calls. Sound is a
// device: each request is logged, and the last sound and the playing playlist are kept.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static string lastSound;
        public static string playlist;

        public static void PlaySound(string soundName)
        {
            lastSound = soundName;
            Debug.Log("MasterAudio: sound " + soundName);
        }

        public static void StartPlaylist(string playlistName)
        {
            playlist = playlistName;
            Debug.Log("MasterAudio: playlist " + playlistName);
        }

        public static void StopAllPlaylists()
        {
            playlist = null;
            Debug.Log("MasterAudio: playlists stopped");
        }
    }
}
