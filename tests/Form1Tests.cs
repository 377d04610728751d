using System.IO;
using System.Linq;
using Xunit;

namespace Emoji_Master.Tests
{
    public class Form1Tests
    {
        // Starts the splash and Form1 the way Program.Main does, with the data shipped beside the exe.
        static Form1 Start()
        {
            var splashThread = Program.StartSplash();
            var form = new Form1(splashThread);
            Assert.False(splashThread.IsAlive);
            form.Show();
            return form;
        }

        [Fact]
        public void StartShowsFirstPageOfSmileysPeople()
        {
            var form = Start();
            var keys = File.ReadLines(form.db.base_dir + "smileys_people\\sorting.txt").Take(49).ToList();
            Assert.Equal(49, keys.Count);
            for (int i = 0; i < 49; i++)
            {
                Assert.Same(form.db.sp_thumb[keys[i]], form.buttonArr[i].BackgroundImage);
                Assert.True(form.buttonArr[i].Enabled);
            }
            form.Close();
        }

        [Fact]
        public void MissingThumbnailIsNamedInTheError()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string folder in new[] { "smileys_people", "activity_sports", "animals_nature", "flags", "food_drink", "objects", "travel_places", "symbols" })
            {
                Directory.CreateDirectory(Path.Combine(dir, folder, "data"));
                File.WriteAllText(Path.Combine(dir, folder, "sorting.txt"), folder == "flags" ? "pirate_flag\n" : "");
            }
            File.WriteAllText(Path.Combine(dir, "flags", "data", "pirate_flag.txt"), "Pirate Flag\n🏴‍☠️\n");

            var db = new EmoDB { base_dir = dir + "\\" };
            var error = Assert.Throws<FileNotFoundException>(() => db.Init());
            Assert.StartsWith("Couldn't find file", error.Message);
            Assert.EndsWith("pirate_flag.png", error.Message);
            Directory.Delete(dir, true);
        }
    }
}
