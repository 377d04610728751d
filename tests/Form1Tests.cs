/*
 * Drives Form1 through its real buttons, against the data shipped beside the exe, and checks the
 * grid, page label, clipboard and title label after each click. Each test starts the splash and
 * Form1 through Start, clicks buttons by control name and closes the form. The last test builds a
 * small data folder in the temp directory, so that EmoDB.Init can be checked on its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
            // Form1's constructor joins the splash thread before it returns, so the thread must be
            // finished here.
            Assert.False(splashThread.IsAlive);
            form.Show();
            return form;
        }

        [Fact]
        public void StartShowsFirstPageOfSmileysPeople()
        {
            var form = Start();
            var keys = File.ReadLines(form.db.base_dir + "smileys_people\\sorting.txt").Take(49).ToList();
            // Checks that the shipped list has at least 49 keys, so the first page fills every
            // button.
            Assert.Equal(49, keys.Count);
            for (int i = 0; i < 49; i++)
            {
                Assert.Same(form.db.sp_thumb[keys[i]], form.buttonArr[i].BackgroundImage);
                Assert.True(form.buttonArr[i].Enabled);
            }
            form.Close();
        }

        static void Click(Form1 form, string name)
        {
            ((Button)form.Controls[name]).PerformClick();
        }

        [Fact]
        public void CategoryAndPageButtonsFillTheGrid()
        {
            var form = Start();
            var db = form.db;
            Click(form, "next");
            // "2 / 2" needs between 50 and 98 smileys; a second page showing 51 keys would fill
            // buttons 0 to 50 - 49 = 1 and disable the rest.
            Assert.Equal("2 / 2", form.pageLabel.Text);
            Assert.Same(db.sp_thumb[db.sp_keys[49]], form.buttonArr[0].BackgroundImage);
            int shown = db.sp_keys.Count - 49;
            Assert.All(form.buttonArr.Take(shown), b => Assert.True(b.Enabled));
            Assert.All(form.buttonArr.Skip(shown), b => Assert.False(b.Enabled));

            // Choosing a category resets the page to 1 through ShowPage(1).
            Click(form, "Flags");
            Assert.Equal("1 / 1", form.pageLabel.Text);
            Assert.Same(db.fl_thumb[db.fl_keys[0]], form.buttonArr[0].BackgroundImage);
            form.Close();
        }

        [Fact]
        public void PagingStopsAtFirstAndLastPage()
        {
            var form = Start();
            // ShowPage ignores page 0, so neither curr_page nor the label changes.
            Click(form, "previous");
            Assert.Equal(1, form.db.curr_page);
            Assert.Equal("1 / 2", form.pageLabel.Text);
            Click(form, "next");
            // The second click asks for page 3, which is past total_page, and is ignored.
            Click(form, "next");
            Assert.Equal(2, form.db.curr_page);
            Assert.Equal("2 / 2", form.pageLabel.Text);
            form.Close();
        }

        [Fact]
        public void FilterShowsItsKeysWhereItHasAFile()
        {
            var form = Start();
            var db = form.db;
            var keys = File.ReadLines(db.base_dir + "filter\\favourites\\filter_smileys_people.txt").ToList();
            // The favourites list is expected to fit on one page, with the button just past its
            // last key disabled.
            Click(form, "filter_favourites");
            Assert.Equal("1 / 1", form.pageLabel.Text);
            for (int i = 0; i < keys.Count; i++)
            {
                Assert.Same(db.sp_thumb[keys[i]], form.buttonArr[i].BackgroundImage);
            }
            Assert.False(form.buttonArr[keys.Count].Enabled);

            // The favourites filter stays selected, yet every flag key is expected to show.
            Click(form, "Flags");
            Assert.Same(db.fl_thumb[db.fl_keys[0]], form.buttonArr[0].BackgroundImage);
            Assert.Equal(db.fl_keys.Count, form.buttonArr.Count(b => b.Enabled));

            Click(form, "SmileysPeople");
            // Switching back to "all" brings the full two pages back.
            Click(form, "filter_all");
            Assert.Equal("1 / 2", form.pageLabel.Text);
            Assert.Same(db.sp_thumb[db.sp_keys[0]], form.buttonArr[0].BackgroundImage);
            form.Close();
        }

        [Fact]
        public void EmojiClickGivesItsTextAndTitle()
        {
            var form = Start();
            var db = form.db;
            Click(form, "next");
            // On page 2, grid index 2 stands for key 49 + 2 = 51.
            form.buttonArr[2].PerformClick();
            // Each data file holds the title on its first line and the emoji text on its second.
            var data = File.ReadLines(db.base_dir + "smileys_people\\data\\" + db.sp_keys[51] + ".txt").ToList();
            Assert.Equal(data[1], Clipboard.GetText());
            Assert.Equal(data[0], form.titleLabel.Text);

            Click(form, "Flags");
            form.buttonArr[0].PerformClick();
            Assert.Equal(db.fl_emo[db.fl_keys[0]], Clipboard.GetText());
            Assert.Equal(db.fl_title[db.fl_keys[0]], form.titleLabel.Text);
            form.Close();
        }

        [Fact]
        public void HotkeyMessageBringsTheWindowBack()
        {
            var form = Start();
            form.Hide();
            var hotkey = Message.Create(form.Handle, Constants.WM_HOTKEY_MSG_ID, (IntPtr)1, IntPtr.Zero);
            // WndProc is protected, so it is called through reflection; the hotkey id in the
            // message is not checked by Form1.
            typeof(Form1).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { hotkey });
            Assert.True(form.Visible);
            form.Close();
        }

        [Fact]
        public void MissingThumbnailIsNamedInTheError()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string folder in new[] { "smileys_people", "activity_sports", "animals_nature", "flags", "food_drink", "objects", "travel_places", "symbols" })
            {
                Directory.CreateDirectory(Path.Combine(dir, folder, "data"));
                // Only flags lists a key; every other category is empty.
                File.WriteAllText(Path.Combine(dir, folder, "sorting.txt"), folder == "flags" ? "pirate_flag\n" : "");
            }
            // The key has its data text but no png thumbnail, so Init is expected to fail on the
            // thumbnail and name its file.
            File.WriteAllText(Path.Combine(dir, "flags", "data", "pirate_flag.txt"), "Pirate Flag\n🏴‍☠️\n");

            // base_dir ends with a backslash because the code joins paths onto it by plain string
            // concatenation.
            var db = new EmoDB { base_dir = dir + "\\" };
            var error = Assert.Throws<FileNotFoundException>(() => db.Init());
            Assert.StartsWith("Couldn't find file", error.Message);
            Assert.EndsWith("pirate_flag.png", error.Message);
            Directory.Delete(dir, true);
        }
    }
}
