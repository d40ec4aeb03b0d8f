using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;

namespace Client.Plugins
{
    /* Сохранённый комплект артефактов */
    [Serializable]
    public class Complect
    {
        public static string FileName = Path.Combine(Globals.AppPath, "complects.dat");

        public int Id;
        public GameAutoPut.ComplectType Type;
        public string Title;
        public List<GameAutoPut.Artifact> Artifacts;

        public static List<Complect> Load()
        {
            // No file means no saved sets.
            return File.Exists(FileName) ? GameAutoPutSerialize.ReadFromBinaryFile<List<Complect>>(FileName) : new List<Complect>();
        }

        public static void Save(List<Complect> complects)
        {
            // Replaces the file with the whole list.
            GameAutoPutSerialize.WriteToBinaryFile(FileName, complects);
        }

        /* Номер на единицу больше наибольшего среди сохранённых комплектов этого типа */
        public static int GetNextId(GameAutoPut.ComplectType type)
        {
            // Reads the file on each call. Ids count per type: saved Body ids 1, 2 and 5 give 6,
            // while no Boat sets give 1.
            return Load().Where(c => c.Type == type).Select(c => c.Id).DefaultIfEmpty(0).Max() + 1;
        }

        /* Загружает картинки артефактов с сервера игры */
        public void LoadImages()
        {
            using (var client = new WebClient())
            {
                for (int i = 0; i < Artifacts.Count; i++)
                {
                    // Artifact is a struct, so the picture is set on a copy and written back into
                    // the list. A failed download throws out of the loop, leaving only the earlier
                    // items with pictures.
                    var artifact = Artifacts[i];
                    using (var stream = new MemoryStream(client.DownloadData(GameAutoPut.BaseUrl + GameAutoPut.picPath + artifact.picture)))
                    {
                        // The image is copied into a new Bitmap because Image.FromStream needs its
                        // stream open for the image's lifetime, and this stream closes at the end
                        // of the block.
                        artifact.pic = new Bitmap(Image.FromStream(stream));
                    }
                    Artifacts[i] = artifact;
                }
            }
        }
    }
}
