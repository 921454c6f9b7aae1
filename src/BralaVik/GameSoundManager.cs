/*
 * Singleton wrapper over the framework sound component. Background music plays looped in the Music
 * group, and only the id of the latest track is kept. UI sounds play in the UISound group and are
 * stopped by the id they return.
 */
using GameFramework;
using GameFramework.Sound;
using Game.GameFramework.Extensions.Resource;

using UnityEngine;
using UnityGameFramework.Runtime;
using Game.GameFramework.Extensions.UI;
using GameFramework.Event;


namespace BralaVik
{
    public class GameSoundManager
    {
        public static GameSoundManager Instance = new GameSoundManager();
        private int backgroundSoundID = -1;
        private GameSoundManager()
        {
        }

        public int PlayMusic(string asset)
        {
            // -1 means no music has been started; otherwise the previous track is stopped before
            // the new one starts.
            if (backgroundSoundID != -1)
            {
                GameEntry.Sound.StopSound(backgroundSoundID);
            }

            backgroundSoundID = GameEntry.Sound.PlaySound(Utility.Asset.GetMusicAsset(asset), "Music",
                new PlaySoundParams
                {
                    MuteInSoundGroup = false,
                    Loop = true
                }
            );
            return backgroundSoundID;
        }

        public int PlayUISound(string asset, bool loop=false)
        {
            return GameEntry.Sound.PlaySound(Utility.Asset.GetSoundAsset(asset), "UISound",
                new PlaySoundParams
                {
                    Loop = loop
                }
            );
        }

        public bool CloseSound(int id)
        {
            return GameEntry.Sound.StopSound(id);
        }

    }
}
