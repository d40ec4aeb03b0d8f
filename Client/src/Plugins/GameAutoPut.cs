/*
 * Equips and removes sets of game artifacts by sending HTTP requests to the game server, and also
 * plays background music and sound effects. getUserConf fetches the player's current items as XML
 * into the shared static ArtifactList. getCurentComplect, PutOffAll, PutOnComplect and
 * ArtifactAction read that list, so each of them refreshes it first or relies on an earlier
 * refresh. Put-on and put-off work is queued as GameAction steps and runs when a GameActionForm is
 * shown as a dialog. GameAutoPutSerialize writes objects to binary files and reads them back.
 * Music picks a looping track from ini settings by area title, and BassIntegra plays it on a
 * looping channel that is separate from a one-shot channel.
 */
using CefSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Xml.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ManagedBass;


namespace Client.Plugins
{
    [Serializable]
    public class GameAutoPut
    {
        // Сет артифактов из базы
        public static List<Artifact> ArtifactList = new List<Artifact>(); 
        /* Структура артифакта */
        [Serializable]
        public struct Artifact
        {
            /// <summary>
            /// These fields mirror XML attributes: a missing numeric attribute becomes 0 and a
            /// missing string attribute becomes "". The methods below treat an empty slot_id as an
            /// item that sits in no slot.
            /// </summary>
            public int id; public int artikul_id; public string picture; public int cnt; public int weight; public string slot_id;
            /// <summary>
            /// pic is not assigned by getUserConf.
            /// </summary>
            public int slot_num; public string dest_slot_id; public Bitmap pic;
            /// <summary>
            /// Because of new, this method hides ValueType.ToString only when it is called through
            /// a variable typed Artifact; calls through object still use the base version. The
            /// output leaves out weight and pic.
            /// </summary>
            public new string ToString()
            {
                return "id : " + this.id + ", artikul_id: " + this.artikul_id + ", picture: " + this.picture +" cnt: " + this.cnt + ", slot_id: " + this.slot_id + ", slot_num: " + this.slot_num + ", dest_slot_id: " + this.dest_slot_id;
            }
        }

        // Словарь: ключ -> список номеров без повторов
        public class ListDictionary
        {
            /// <summary>
            /// Each key holds a list of distinct numbers, kept in the order they were added.
            /// </summary>
            private Dictionary<string, List<int>> internalDictionary = new Dictionary<string, List<int>>();

            /// <summary>
            /// A duplicate value is ignored: Add("RING",1), Add("RING",1), Add("RING",2) leaves
            /// RING -&gt; [1,2].
            /// </summary>
            public void Add(string key, int value)
            {
                if (internalDictionary.ContainsKey(key))
                {
                    List<int> list = internalDictionary[key];
                    if (!list.Contains(value))
                    {
                        list.Add(value);
                    }
                }
                else
                {
                    List<int> list = new List<int> { value };
                    internalDictionary.Add(key, list);
                }
            }

            /// <summary>
            /// Returns the stored list itself, so a caller that changes it changes the dictionary.
            /// An unknown key returns a fresh empty list that is not stored.
            /// </summary>
            public List<int> GetList(string key)
            {
                if (internalDictionary.ContainsKey(key))
                {
                    return internalDictionary[key];
                }
                else
                {
                    return new List<int>();
                }
            }
        }

        /// <summary>
        /// A static initializer runs once, so a later change to Globals.GameDomain does not reach
        /// BaseUrl.
        /// </summary>
        public static string BaseUrl = "https://" + Globals.GameDomain + "/";

        public static string picPath = "images/data/artifacts/";

        /* Словарь слотов*/
        public static string[] bodySlots = new string[] { "BODY", "ARMOR", "RHAND", "SHOULDER", "HEAD", "GLOVE", "LHAND", "LEG", "FOOT", "BANNER",
            "BOW", "ACCESSORY", "BELT", "RING", "AMULET" };
        public static string[] boatSlots = new string[] { "EFFECT" };
        /// <summary>
        /// PutOnComplect indexes this with complect.Type, so a type with no entry throws
        /// KeyNotFoundException, which its outer catch shows in a message box.
        /// </summary>
        public static Dictionary<ComplectType, string[]> slotsDictionary = new Dictionary<ComplectType, string[]>
        {
            { ComplectType.Body, bodySlots },
            { ComplectType.Boat, boatSlots }
        };

        /* Тип комплекта */
        [Serializable]
        public enum ComplectType
        {
            Body = 1,
            Boat = 2
        }

        /* Собирает текущий надетый комплект заданного типа */
        public static Complect getCurentComplect(ComplectType type = ComplectType.Body, string title = "")
        {
            // Refreshes first so the new set records what is worn right now.
            getUserConf();
            int id = Complect.GetNextId(type);
            Complect complect = new Complect
            {
                Artifacts = new List<Artifact>(),
                Id = id,
                Type = type,
                Title = title.Trim() == "" ? id.ToString() : title.Trim()
            };
            foreach (var item in ArtifactList)
            {
                // Body keeps worn items whose slot_id does not contain EFFECT; Boat keeps only
                // slot_id exactly "EFFECT". Items with an empty slot_id are left out in both
                // cases.
                switch (type)
                {
                    case ComplectType.Body:
                        if (!item.slot_id.Contains("EFFECT") && item.slot_id != "")
                        {
                            complect.Artifacts.Add(item);
                        }
                        break;
                    case ComplectType.Boat:
                        if (item.slot_id == "EFFECT" && item.slot_id != "")
                        {
                            complect.Artifacts.Add(item);
                        }
                        break;
                }
            }
            complect.LoadImages();

            return complect;
        }

        /* Метод ничего не возвращает, он лишь получает новые данные */
        public static void getUserConf(string mode = "artifacts")
        {
            // The list is reset before the cookie check so that, without a session, callers see an
            // empty list instead of stale data.
            ArtifactList = new List<Artifact>();
            if (Globals.GameRequests.cookies.Count <= 0)
                return;
            // Root.FirstNode.Document leads back to the whole document, so every element at any
            // depth, the root included, becomes one Artifact. Container elements with no slot_id
            // get "" and are then dropped by the slot filters.
            ArtifactList = XDocument.Parse(Globals.GameRequests.GetResponseHtml(BaseUrl + "user_conf.php?mode=" + mode).Trim()).Root.FirstNode.Document.Descendants().Select(e =>
            {
                // If any conversion throws, the struct initializer never assigns, so the whole
                // element falls back to this default instead of keeping partly filled values.
                Artifact artifact = new Artifact() { slot_id = "" };
                try
                {
                    artifact = new Artifact()
                    {
                        id = e.Attribute("id") != null && e.Attribute("id").Value.Length > 0 ? Convert.ToInt32(e.Attribute("id").Value) : 0,
                        artikul_id =
                         e.Attribute("artikul_id") != null && e.Attribute("artikul_id").Value.Length > 0 ? Convert.ToInt32(e.Attribute("artikul_id").Value) : 0,
                        picture = e.Attribute("picture") != null ? e.Attribute("picture").Value : "",
                        cnt = e.Attribute("cnt") != null && e.Attribute("cnt").Value.Length > 0 ? Convert.ToInt32(e.Attribute("cnt").Value) : 0,
                        weight = e.Attribute("weight") != null && e.Attribute("weight").Value.Length > 0 ? Convert.ToInt32(e.Attribute("weight").Value) : 0,
                        slot_id = e.Attribute("slot_id") != null ? e.Attribute("slot_id").Value : "",
                        slot_num = e.Attribute("slot_num") != null && e.Attribute("slot_num").Value.Length > 0 ? Convert.ToInt32(e.Attribute("slot_num").Value) : 0,
                        dest_slot_id = e.Attribute("dest_slot_id") != null ? e.Attribute("dest_slot_id").Value : ""
                    };
                }
                catch
                {

                }
                return artifact;
            }).ToList();
        }

        // Снять всю одежду
        public static void PutOffAll(ComplectType complectType)
        {
            // Uses the same slot filter as getCurentComplect and hands the result to
            // PutOffComplect, which queues one PUT_OFF step per item.
            getUserConf();
            Complect complect = new Complect();
            complect.Artifacts = new List<Artifact>();
            foreach(var item in ArtifactList)
            {
                switch (complectType)
                {
                    case ComplectType.Body:
                        if (!item.slot_id.Contains("EFFECT") && item.slot_id != "")
                        {
                            complect.Artifacts.Add(item);
                        }
                        break;
                    case ComplectType.Boat:
                        if (item.slot_id == "EFFECT" && item.slot_id != "")
                        {
                            complect.Artifacts.Add(item);
                        }
                        break;
                }
            }
            PutOffComplect(complect);
        }

        // Надеть комплект
        public static void PutOnComplect(Complect complect)
        {
            try
            {
                // Steps added to form.actions do nothing until form.ShowDialog at the end runs
                // them.
                GameActionForm form = new GameActionForm() { complete_title = "Оделись!", FrameUpdate = true };
                // Refreshes so the comparison below is made against the items worn now.
                getUserConf();

                var putOffComplect = new Complect();
                putOffComplect.Artifacts = new List<Artifact>();
                // Worn items of this set type are keyed as slot_id + "_" + slot_num, e.g.
                // "RING_2". A duplicate key makes Add throw, and the outer catch then abandons the
                // whole operation.
                Dictionary<string, Artifact> dicArtifacts = new Dictionary<string, Artifact>();
                ListDictionary ProcessedSlots = new ListDictionary();
                foreach (var artifact in ArtifactList)
                {
                    if (artifact.slot_id != "" && slotsDictionary[complect.Type].Contains(artifact.dest_slot_id))
                    {
                        dicArtifacts.Add(artifact.slot_id + "_" + artifact.slot_num, artifact);
                        // Remembers every worn slot number above 0 for each slot name, so those
                        // numbers are also compared below; number 0 is added for every slot later.
                        if (artifact.slot_num > 0)
                        {
                            try
                            {
                                ProcessedSlots.Add(artifact.slot_id, artifact.slot_num);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                    }
                }
                // Holds the target state, keyed the same way as dicArtifacts.
                Dictionary<string, Artifact> set = new Dictionary<string, Artifact>();
                foreach (var artifact in complect.Artifacts)
                {
                    if (artifact.slot_id != "" && slotsDictionary[complect.Type].Contains(artifact.dest_slot_id))
                    {
                        set.Add(artifact.slot_id + "_" + artifact.slot_num, artifact);
                    }
                }

                foreach (string slot in slotsDictionary[complect.Type])
                {
                    try
                    {
                        ProcessedSlots.Add(slot, 0);
                    }
                    catch (Exception ex)
                    {

                    }
                    try
                    {
                        // Visits slot number 0 plus every number found worn. A missing key leaves
                        // a default artifact with id 0 and artikul_id 0, which stands for "nothing
                        // there".
                        foreach (int slot_num in ProcessedSlots.GetList(slot))
                        {
                            Artifact currentArtifact = new Artifact();
                            try
                            {
                                currentArtifact = dicArtifacts[slot + "_" + slot_num];
                            }
                            catch { }
                            Artifact newArtifact = new Artifact();
                            try
                            {
                                newArtifact = set[slot + "_" + slot_num];
                            }
                            catch { }
                            if (complect.Type == ComplectType.Body)
                            {
                                // Body compares instance ids. With worn id 5 and target id 9, item
                                // 5 is put off; with worn 5 and target 5, nothing happens; with
                                // worn 5 and no target, item 5 is put off.
                                if ((currentArtifact.id > 0 && newArtifact.id <= 0) ||
                                    (newArtifact.id > 0 && currentArtifact.id > 0 && currentArtifact.slot_id != "" && currentArtifact.id != newArtifact.id))
                                {
                                    putOffComplect.Artifacts.Add(currentArtifact);
                                }
                            }

                            if (complect.Type == ComplectType.Boat)
                            {
                                Globals.AddLog("putonArt: " + currentArtifact.slot_num + " " + currentArtifact.artikul_id.ToString() + " | " + newArtifact.slot_num + " | " + newArtifact.artikul_id);
                                // Boat compares artikul_id instead of id, so a different copy of
                                // the same kind already in the slot counts as a match.
                                if ((currentArtifact.artikul_id > 0 && newArtifact.artikul_id <= 0) ||
                                    (newArtifact.artikul_id > 0 && currentArtifact.artikul_id > 0 && currentArtifact.slot_id != "" && currentArtifact.artikul_id != newArtifact.artikul_id))
                                {
                                    putOffComplect.Artifacts.Add(currentArtifact);
                                }
                            }

                        }
                    }
                    catch { }
                }
                if (putOffComplect.Artifacts.Count > 0)
                {
                    foreach (var artifact in putOffComplect.Artifacts)
                    {
                        form.actions.Add(new GameAction()
                        {
                            action = () => { ArtifactAction("PUT_OFF", artifact); },
                            title = "Снимаем"
                        });
                    }
                    // Refreshes ArtifactList after the removals, so the PUT_OFF checks in
                    // ArtifactAction and any later step see the new state.
                    form.actions.Add(new GameAction()
                    {
                        action = () => { getUserConf(); },
                        title = "Проверяем"
                    });


                }
                // The checks here use the list fetched before any removal. An item already worn
                // with the same id, destination slot and number is skipped.
                foreach (var artifact in complect.Artifacts)
                {
                    var putArtifact = artifact;
                    bool needPut = true;
                    foreach (var a in ArtifactList)
                    {
                        if ((artifact.id == a.id) && (artifact.dest_slot_id == a.slot_id) && (artifact.slot_num == a.slot_num) && a.slot_id != "")
                        {
                            needPut = false;
                            break;
                        }
                        else if ((complect.Type == ComplectType.Boat) && (artifact.dest_slot_id == a.dest_slot_id) && (artifact.artikul_id == a.artikul_id) && (a.slot_id == ""))
                        {
                            putArtifact = a;
                        }
                    }
                    if (needPut)
                    {
                        form.actions.Add(new GameAction()
                        {
                            action = () => { ArtifactAction("PUT_ON", putArtifact); },
                            title = "Надеваем"
                        });
                    }
                }
                // ShowDialog blocks until the form closes; any exception raised while planning is
                // shown in a message box instead.
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Комплекты");
            }
         }

        // Снять комплект
        public static void PutOffComplect(Complect complect)
        {
            GameActionForm form = new GameActionForm() { complete_title = "Разделись!", ConfInit = true, FrameUpdate = true };
            // Queues one PUT_OFF step per item; ArtifactAction itself skips items it finds unworn.
            foreach (var artifact in complect.Artifacts)
            {
                form.actions.Add(new GameAction()
                {
                    action = () => { ArtifactAction("PUT_OFF", artifact); },
                    title = "Снимаем"
                });
            }
            form.ShowDialog();
        }

        // Надеть или снять один артефакт
        public static void ArtifactAction(string action, Artifact actArtifact)
        {
            if (action == "PUT_ON")
            {

            }
            else if (action == "PUT_OFF")
            {
                // Looks the item up by id in the last fetched list. If it is found with an empty
                // slot_id, the method returns without a request. If it is not found at all, the
                // request is still sent.
                foreach (Artifact artifact in ArtifactList)
                {
                    if (artifact.id == actArtifact.id)
                    {
                        if (artifact.slot_id != "")
                        {
                            break;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            // slot_num is sent unless it is negative; variant_effect is always 0.
            Globals.GameRequests.GetResponseHtml(BaseUrl + "action_run.php?code=" + action + 
                "&artifact_id=" + actArtifact.id + (actArtifact.slot_num >= 0 ? "&in[slot_num]=" + actArtifact.slot_num : "") + "&in[variant_effect]=0");
        }

        // Обновить фреймы главного окна, перечень фреймов можно передать
        public static void mainFrameUpdate(string[] items = null)
        {
            if (items == null || items.Length == 0)
            {
                // This default frame list is used when the argument is null or empty.
                items = new string[] { "lvl", "items", "items_right", "inventory" };
            }
            List<string> quotedItems = new List<string>();
            foreach (string item in items)
            {
                quotedItems.Add("'" + item);
            }
            // For ["lvl","items"], quotedItems is ["'lvl","'items"]. Join gives 'lvl':'','items,
            // and the suffix closes it to {'lvl':'','items':''}.
            Globals.GameExecuteJS("_top().updateSwf({" + string.Join("':'',", quotedItems) + "':''});");
        }
    }


    public class GameAutoPutSerialize
    {
        public static void WriteToBinaryFile<T>(string filePath, T objectToWrite, bool append = false)
        {
            // Without append, any existing file is removed and recreated. With append, another
            // serialized object is added after the earlier ones, but ReadFromBinaryFile
            // deserializes only the first object in the file.
            if (!append && File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            using (Stream stream = File.Open(filePath, append ? System.IO.FileMode.Append : System.IO.FileMode.Create))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                binaryFormatter.Serialize(stream, objectToWrite);
                stream.Close();
            }
        }
        public static T ReadFromBinaryFile<T>(string filePath)
        {
            // FileMode.Open throws if the file is missing, and the cast throws if the stored
            // object is not a T.
            using (Stream stream = File.Open(filePath, System.IO.FileMode.Open))
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                var info = (T)binaryFormatter.Deserialize(stream);
                stream.Close();
                return info;
            }
        }
    }

    #region MUSIC
    /// <summary>
    /// Chooses which looping track plays: a fight track, a per-area track or a default track, all
    /// named in the ini file under the music folder. One-shot WAV sounds go through the same
    /// player.
    /// </summary>
    public class Music
    {
        public bool in_fight = false;
        /// <summary>
        /// This field is static, so all instances share it, and each constructor overwrites it with
        /// its own ini.
        /// </summary>
        public static IniFile musicSettings;
        public string path = AppDomain.CurrentDomain.BaseDirectory + "/common/music/";
        public BassIntegra bassIntegra = new BassIntegra();
        public string default_music = "";
        public string fight_music = "";
        public string area_title = "";
        public string current_mp = "";

        public Music()
        {
            // Volumes are stored as fractions and applied to the next stream created; no stream
            // exists yet at this point. The loop volume comes from settings and defaults to 20.
            bassIntegra.SetVolume(95);
            bassIntegra.SetVolumeRepeat(Globals.MusicSettings.Int("volume", 20));
            musicSettings = new IniFile(this.path + Globals.MusicIniFile);
            default_music = musicSettings.GetString("main", "default", "");
            fight_music = musicSettings.GetString("main", "fight", "");
        }

        public void UpdAreaTitle(string title)
        {
            // Restarts playback only when the area actually changes, so repeating the same title
            // keeps the current track.
            if (title != area_title)
            {
                area_title = title;
                Play();
            }
        }

        public void PlayFight()
        {
            // The music_off setting is read on every call, so turning it on takes effect at the
            // next play request.
            if (Globals.MusicSettings.Bool("music_off", false)) return;
            current_mp = fight_music;
            bassIntegra.Play(this.path + fight_music, true);
            in_fight = true;
        }

        public void StopMusic()
        {
            bassIntegra.Stop();
        }

        public void Play()
        {
            if (Globals.MusicSettings.Bool("music_off", false)) return;
            // Leaving fight mode happens here, even when no new track starts.
            in_fight = false;
            if (area_title != "")
            {
                string locationMusic = Music.musicSettings.GetString("location", area_title, "");

                // If a loop is playing and the area's track is already the current one, nothing
                // restarts. An area with no entry leaves whatever is playing, possibly the fight
                // track, running.
                if (bassIntegra.HasPlayed() && locationMusic == current_mp) { return; }
                else if (locationMusic != "")
                {
                    current_mp = locationMusic;
                    bassIntegra.Play(this.path + locationMusic, true);
                }
            }
            else
            {
                // Without an area title the default track plays, and it restarts even when it is
                // already current.
                if (default_music != "")
                {
                    current_mp = default_music;
                    bassIntegra.Play(this.path + default_music, true);
                }
            }
        }

        public void SetVolume(int val)
        {
            bassIntegra.SetVolumeRepeat(val);
        }

        public void SPPlayOneTime(string file_name)
        {
            try {
                // Invoke runs the call on the main form's UI thread and waits for it. The name
                // gets ".WAV" appended, so "alarm" plays common/waves/alarm.WAV.
                Globals.mainForm.Invoke(new Action(() => { bassIntegra.Play(AppDomain.CurrentDomain.BaseDirectory + "/common/waves/" + file_name + ".WAV", false); }));
            }
            catch (Exception ex) { throw ex; }
        }
    }


    /// <summary>
    /// Keeps two BASS channels: stream for one-shot sounds and stream_repeat for the looping track.
    /// Stop affects only the loop.
    /// </summary>
    public class BassIntegra
    {
        private int stream;
        private float volume;
        private int stream_repeat;
        private float volume_repeat;

        public BassIntegra()
        {
            // BASS must be initialized on the default device before any stream is created.
            ManagedBass.Bass.Init();
        }

        public void Dispose()
        {
            // Frees both channels and then releases BASS itself; nothing can play after this.
            ManagedBass.Bass.StreamFree(stream);
            ManagedBass.Bass.StreamFree(stream_repeat);
            ManagedBass.Bass.Free();
        }

        public bool HasPlayed()
        {
            // A non-zero loop handle means a loop was started and not stopped, since Stop resets
            // it to 0.
            return stream_repeat != 0;
        }

        public void SetVolume(int vol)
        {
            // Converts a percentage to BASS's 0–1 scale, e.g. 95 becomes 0.95. A slide time of 0
            // applies it at once to the current stream.
            this.volume = vol / 100f;
            try
            {
                ManagedBass.Bass.ChannelSlideAttribute(stream, ManagedBass.ChannelAttribute.Volume, this.volume, 0); 
            }
            catch { }
        }
        public void SetVolumeRepeat(int vol)
        {
            this.volume_repeat = vol / 100f;
            try
            {
                ManagedBass.Bass.ChannelSlideAttribute(stream_repeat, ManagedBass.ChannelAttribute.Volume, this.volume_repeat, 0);
            }
            catch { }
        }

        public void Play(string file_name, bool repeat = false)
        {
            if (repeat)
            {
                // Starting a new loop stops and frees the previous one, so only one looping track
                // plays at a time.
                this.Stop();
                stream_repeat = ManagedBass.Bass.CreateStream(file_name, 0, 0, ManagedBass.BassFlags.Loop);
                ManagedBass.Bass.ChannelSetAttribute(stream_repeat, ManagedBass.ChannelAttribute.Volume, this.volume_repeat); 
                ManagedBass.Bass.ChannelPlay(stream_repeat, true);
            }
            else
            {
                try
                {
                    // A new one-shot sound cuts off the previous one before its stream is
                    // replaced.
                    ManagedBass.Bass.ChannelStop(stream);
                    ManagedBass.Bass.StreamFree(stream);
                }
                catch { }
                stream = ManagedBass.Bass.CreateStream(file_name);
                ManagedBass.Bass.ChannelSetAttribute(stream, ManagedBass.ChannelAttribute.Volume, this.volume);
                ManagedBass.Bass.ChannelPlay(stream, false);
            }
        }

        public void Stop()
        {
            try
            {
                ManagedBass.Bass.ChannelStop(stream_repeat);
                ManagedBass.Bass.StreamFree(stream_repeat);
                // Resetting the handle makes HasPlayed report false until the next looping Play.
                stream_repeat = 0;
            }
            catch { }
        }
    }
    #endregion
}
