/*
 * Plays interface sounds by table id and reads or sets a sound group's mute. PlaySound looks the
 * id up in the DRUISound table held by GameEntry.DataTable and plays that row's asset. IsMuted and
 * Mute find a group by name, and Mute also stores the choice through GameEntry.Setting.
 */
using GameFramework.Sound;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    /// <summary>
    /// 声音扩展。音效取自界面声音表（DRUISound），在 "Sound" 组播放，所以设置里的音效开关也管它；
    /// 各组的静音保存在设置里（Constant.Setting.SoundGroupMuted）。
    /// </summary>
    public static class SoundExtension
    {
        /// <summary>
        /// Every sound from PlaySound goes to this group, so muting "Sound" silences them all.
        /// </summary>
        public const string SoundGroup = "Sound";

        /// <summary>
        /// 播放界面声音表中该编号的声音，返回声音的序列编号；表中没有时为 null。
        /// </summary>
        public static int? PlaySound(this SoundComponent soundComponent, int soundId, Entity bindingEntity = null, object userData = null)
        {
            // The ?. makes an unloaded table give null as well, so a missing table and a missing
            // row both end in the warning below.
            DRUISound drSound = GameEntry.DataTable.GetDataTable<DRUISound>()?.GetDataRow(soundId);
            if (drSound == null)
            {
                Log.Warning("Can not load sound '{0}' from data table.", soundId);
                return null;
            }

            return soundComponent.PlaySound(AssetUtility.GetUISoundAsset(drSound.AssetName), SoundGroup, drSound.Priority, drSound.Volume, userData);
        }

        public static bool IsMuted(this SoundComponent soundComponent, string soundGroupName)
        {
            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                Log.Warning("Sound group '{0}' is invalid.", soundGroupName);
                // An unknown group reports as muted.
                return true;
            }

            return soundGroup.Mute;
        }

        /// <summary>
        /// 设置该组静音，并保存到设置。
        /// </summary>
        public static void Mute(this SoundComponent soundComponent, string soundGroupName, bool mute)
        {
            ISoundGroup soundGroup = soundComponent.GetSoundGroup(soundGroupName);
            if (soundGroup == null)
            {
                Log.Warning("Sound group '{0}' is invalid.", soundGroupName);
                return;
            }

            soundGroup.Mute = mute;
            // Each group has its own bool setting, named by filling the group name into the
            // SoundGroupMuted format.
            GameEntry.Setting.SetBool(string.Format(Constant.Setting.SoundGroupMuted, soundGroupName), mute);
            // Saved at once so the mute survives a restart.
            GameEntry.Setting.Save();
        }
    }
}
