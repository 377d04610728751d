/*
 * Loads an emoji catalogue from the data folder into memory and pages it onto a grid of buttons.
 * Init must run first: it reads each of eight category folders' sorting.txt as the display order,
 * uses MakeDictionary to fill that category's title, emoji-text and thumbnail dictionaries, then
 * calls LoadAllFilters to read the optional filter subsets. After that, curr_class, curr_filter
 * and curr_page are the shared state that the curr_* properties read. Update asks UpdateList to
 * cut the current page out of curr_key into curr_list, then puts the matching thumbnails on the
 * buttons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Emoji_Master
{
    /// <summary>
    /// Holds every category's data as four parallel collections sharing the same key strings: an
    /// ordered key list plus title, emoji-text and bitmap dictionaries. The switches below tie each
    /// prefix group to one EmoClass value.
    /// </summary>
    public class EmoDB
    {
        /// <summary>
        /// Init replaces the *_keys lists with fresh ones from LoadAllKeys, while the title, emo
        /// and thumb dictionaries created here are filled in place by MakeDictionary.
        /// </summary>
        public List<string> sp_keys = new List<string>();
        public Dictionary<string, string> sp_title = new Dictionary<string, string>();
        public Dictionary<string, string> sp_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> sp_thumb = new Dictionary<string, Bitmap>();

        public List<string> as_keys = new List<string>();
        public Dictionary<string, string> as_title = new Dictionary<string, string>();
        public Dictionary<string, string> as_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> as_thumb = new Dictionary<string, Bitmap>();

        public List<string> an_keys = new List<string>();
        public Dictionary<string, string> an_title = new Dictionary<string, string>();
        public Dictionary<string, string> an_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> an_thumb = new Dictionary<string, Bitmap>();

        public List<string> fl_keys = new List<string>();
        public Dictionary<string, string> fl_title = new Dictionary<string, string>();
        public Dictionary<string, string> fl_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> fl_thumb = new Dictionary<string, Bitmap>();

        public List<string> fd_keys = new List<string>();
        public Dictionary<string, string> fd_title = new Dictionary<string, string>();
        public Dictionary<string, string> fd_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> fd_thumb = new Dictionary<string, Bitmap>();

        public List<string> ob_keys = new List<string>();
        public Dictionary<string, string> ob_title = new Dictionary<string, string>();
        public Dictionary<string, string> ob_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> ob_thumb = new Dictionary<string, Bitmap>();

        public List<string> tp_keys = new List<string>();
        public Dictionary<string, string> tp_title = new Dictionary<string, string>();
        public Dictionary<string, string> tp_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> tp_thumb = new Dictionary<string, Bitmap>();

        public List<string> sy_keys = new List<string>();
        public Dictionary<string, string> sy_title = new Dictionary<string, string>();
        public Dictionary<string, string> sy_emo = new Dictionary<string, string>();
        public Dictionary<string, Bitmap> sy_thumb = new Dictionary<string, Bitmap>();

        /// <summary>
        /// One-based page number; UpdateList turns it into a slice of 49 keys, so page 1 covers
        /// indexes 0 to 48.
        /// </summary>
        public int curr_page = 1;
        public int total_page
        {
            get {
                // Divides as decimal so the ceiling sees the fraction, and clamps to at least 1 so
                // an empty list still reports one page. For example, 50 keys give 50/49 ≈ 1.02,
                // which rounds up to 2 pages, and 0 keys give 1 page.
                return Math.Max(1, (int)Math.Ceiling(Convert.ToDecimal(curr_key.Count) / 49));
            }
        }

        /// <summary>
        /// Left at default(EmoClass) until assigned; every curr_* property and the filter key
        /// depend on it.
        /// </summary>
        public EmoClass curr_class;
        /// <summary>
        /// Returns the stored list itself rather than a copy, so callers that change it change the
        /// category or filter data.
        /// </summary>
        public List<string> curr_key
        {
            get {
                // fetch curr_key depending upon curr_filter
                List<string> k = sp_keys;
                // Filter data is keyed as filter name, underscore, category ID. For example,
                // filter "x" with EmoClass.Flags looks up "x_flags". If that filter has no file
                // for this category, or the filter is "all", the full category list is used
                // instead.
                string k2 = this.curr_filter + "_" + GetID(this.curr_class);
                if ((this.curr_filter != "all") && (this.filters_data.ContainsKey(k2)))
                {
                    k = this.filters_data[k2];
                }
                else
                {
                    switch (this.curr_class)
                    {
                        case EmoClass.SmileysPeople:
                            k = this.sp_keys;
                            break;
                        case EmoClass.ActivitySports:
                            k = this.as_keys;
                            break;
                        case EmoClass.AnimalsNature:
                            k = this.an_keys;
                            break;
                        case EmoClass.Flags:
                            k = this.fl_keys;
                            break;
                        case EmoClass.FoodDrink:
                            k = this.fd_keys;
                            break;
                        case EmoClass.Objects:
                            k = this.ob_keys;
                            break;
                        case EmoClass.TravelPlaces:
                            k = this.tp_keys;
                            break;
                        case EmoClass.Symbols:
                            k = this.sy_keys;
                            break;
                    }
                }
                return k;
                
            }
        }

        public Dictionary<string, string> curr_title
        {
            get {
                // The sp_title default is only returned when curr_class matches none of the cases;
                // the other curr_* properties follow the same pattern.
                Dictionary<string, string> t = this.sp_title;
                switch (this.curr_class)
                {
                    case EmoClass.SmileysPeople:
                        t = this.sp_title;
                        break;
                    case EmoClass.ActivitySports:
                        t = this.as_title;
                        break;
                    case EmoClass.AnimalsNature:
                        t = this.an_title;
                        break;
                    case EmoClass.Flags:
                        t = this.fl_title;
                        break;
                    case EmoClass.FoodDrink:
                        t = this.fd_title;
                        break;
                    case EmoClass.Objects:
                        t = this.ob_title;
                        break;
                    case EmoClass.TravelPlaces:
                        t = this.tp_title;
                        break;
                    case EmoClass.Symbols:
                        t = this.sy_title;
                        break;
                }
                return t;
            }
        }
        
        public Dictionary<string, string> curr_emo
        { 
            get {
                Dictionary<string, string> e = this.sp_emo;
                switch(this.curr_class)
                {
                    case EmoClass.SmileysPeople:
                        e = this.sp_emo;
                        break;
                    case EmoClass.ActivitySports:
                        e = this.as_emo;
                        break;
                    case EmoClass.AnimalsNature:
                        e = this.an_emo;
                        break;
                    case EmoClass.Flags:
                        e = this.fl_emo;
                        break;
                    case EmoClass.FoodDrink:
                        e = this.fd_emo;
                        break;
                    case EmoClass.Objects:
                        e = this.ob_emo;
                        break;
                    case EmoClass.TravelPlaces:
                        e = this.tp_emo;
                        break;
                    case EmoClass.Symbols:
                        e = this.sy_emo;
                        break;
                }
                return e;
            }
        }

        public Dictionary<string, Bitmap> curr_thumb
        {
            get {
                Dictionary<string, Bitmap> th = this.sp_thumb;
                switch (this.curr_class)
                {
                    case EmoClass.SmileysPeople:
                        th = this.sp_thumb;
                        break;
                    case EmoClass.ActivitySports:
                        th = this.as_thumb;
                        break;
                    case EmoClass.AnimalsNature:
                        th = this.an_thumb;
                        break;
                    case EmoClass.Flags:
                        th = this.fl_thumb;
                        break;
                    case EmoClass.FoodDrink:
                        th = this.fd_thumb;
                        break;
                    case EmoClass.Objects:
                        th = this.ob_thumb;
                        break;
                    case EmoClass.TravelPlaces:
                        th = this.tp_thumb;
                        break;
                    case EmoClass.Symbols:
                        th = this.sy_thumb;
                        break;
                }
                return th;
            }
        }

        /// <summary>
        /// These IDs name the filter_&lt;id&gt;.txt files and form the suffix of filters_data keys.
        /// Init builds the category folder paths with its own literal names and does not use this
        /// method.
        /// </summary>
        public string GetID(EmoClass emoclass)
        {
            string name = "";
            switch (emoclass)
            {
                case EmoClass.SmileysPeople:
                    name = "smileys_people";
                    break;
                case EmoClass.ActivitySports:
                    name = "activity_sports";
                    break;
                case EmoClass.AnimalsNature:
                    name = "animal_nature";
                    break;
                case EmoClass.Flags:
                    name = "flags";
                    break;
                case EmoClass.FoodDrink:
                    name = "food_drink";
                    break;
                case EmoClass.Objects:
                    name = "objects";
                    break;
                case EmoClass.TravelPlaces:
                    name = "travel_places";
                    break;
                case EmoClass.Symbols:
                    name = "symbols";
                    break;
            }
            return name;
        }

        /// <summary>
        /// "all" means no filter, which makes curr_key return the whole category list.
        /// </summary>
        public string curr_filter = "all";
        /// <summary>
        /// Holds only the keys of the page being shown; UpdateList clears and rebuilds it each
        /// time.
        /// </summary>
        public List<string> curr_list = new List<string>();
        /// <summary>
        /// Every data path is built from this by appending backslash-separated folder names.
        /// </summary>
        public string base_dir = AppDomain.CurrentDomain.BaseDirectory + "\\data\\";
        
        /// <summary>
        /// filters keeps names in load order, filters_name maps name to display title, filters_icon
        /// maps name to its icon, and filters_data maps "name_categoryID" to that subset's key
        /// list.
        /// </summary>
        public List<string> filters = new List<string>();
        public Dictionary<string, string> filters_name = new Dictionary<string, string>();
        public Dictionary<string, List<string>> filters_data = new Dictionary<string, List<string>>();
        public Dictionary<string, Bitmap> filters_icon = new Dictionary<string, Bitmap>();


        /// <summary>
        /// Treats each subfolder of data\filter as one filter. Its info.txt must have the title on
        /// the first line and the name on the second; ElementAt throws if either line is missing.
        /// Reusing a name throws from Dictionary.Add, so names must be unique across folders.
        /// </summary>
        public void LoadAllFilters()
        {
            string[] dirs = Directory.GetDirectories(this.base_dir + "filter\\");
            foreach (string dir in dirs)
            {
                // File.ReadLines is lazy, so each ElementAt call below re-enumerates the file from
                // the start.
                var lines = File.ReadLines(dir + "\\info.txt");
                string name = lines.ElementAt(1);
                string title = lines.ElementAt(0);
                this.filters.Add(name);
                this.filters_name.Add(name, title);
                // Image.FromFile takes no backslash path under Mono, so the separator is made native.
                Bitmap bmp = (Bitmap)Image.FromFile((dir + "\\icon.png").Replace('\\', Path.DirectorySeparatorChar));
                this.filters_icon.Add(name, bmp);

                // load all data
                foreach (EmoClass item in Enum.GetValues(typeof(EmoClass)))
                {
                    // Per-category files are optional: a filter with only filter_flags.txt gets a
                    // single filters_data entry, and curr_key falls back to the full list for the
                    // other categories.
                    string id = this.GetID(item);
                    string filename = dir + "\\filter_" + id + ".txt";
                    if (File.Exists(filename))
                    {
                        List<string> d = LoadAllKeys(filename);
                        this.filters_data.Add(name + "_" + id, d);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one entry per line in file order, blank lines included. That order becomes the
        /// display order for a category or filter.
        /// </summary>
        public List<string> LoadAllKeys(string filename)
        {
            List<string> keys = new List<string>();
            using (StreamReader sr = File.OpenText(filename))
            {
                string s;
                while ((s = sr.ReadLine()) != null)
                {
                    keys.Add(s);
                }
            }
            return keys;
        }

        public void MakeDictionary(string dir, List<string> keys, Dictionary<string, string> title, Dictionary<string, string> emo, Dictionary<string, Bitmap> thumb)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                string name = keys[i];
                string data_name = dir + "data\\" + name + ".txt";
                string Ntitle = File.ReadLines(data_name).ElementAt(0);
                // This opens the text file a second time; each ReadLines call starts a new
                // enumeration.
                string Nemoji = File.ReadLines(data_name).ElementAt(1);
                string img_name = dir + "img\\" + name + ".png";
                
                
                // The check runs before any Add, so a key whose image is missing leaves no entry
                // in any of the three dictionaries.
                if (!File.Exists(img_name))
                {
                    throw new FileNotFoundException("Couldn't find file - "+ img_name);
                }
                Bitmap img = (Bitmap)Image.FromFile(img_name.Replace('\\', Path.DirectorySeparatorChar));
                title.Add(name, Ntitle);
                emo.Add(name, Nemoji);
                thumb.Add(name, img);
            }
        }

        // UpdateList updates the contents of the "curr_list" based on the value of the
        // "curr_page" variable, curr_key is used because it is the one being shown, 
        public void UpdateList(List<string> keys)
        {

            this.curr_list.Clear();
            // Worked example: 60 keys on page 2 give startpos 49 and endpos 97, which is clamped
            // to 59, so 11 keys are listed. A page past the end, or an empty list on page 1
            // (startpos 0, endpos -1), makes the loop run zero times and leaves curr_list empty.
            int startpos = 49 * (this.curr_page - 1);
            int endpos = 49 * this.curr_page - 1;
            if (endpos > keys.Count - 1)
            {
                endpos = keys.Count - 1;
            }
            for (int i = startpos; i <= endpos; i++)
            {
                this.curr_list.Add(keys[i]);
            }


        }

        // Update is called whenever a change in the emoji layout is required
        public void Update(Button[] buttonArr)
        {
            // curr_key already accounts for the active filter, so the page is cut from the
            // filtered list when one applies.
            this.UpdateList(this.curr_key);

            // Resetting every button first keeps images from the previous page off buttons that
            // will have no key on this one.
            foreach (Button i in buttonArr)
            {
                i.BackgroundImage = null;
                i.Enabled = true;
            }

            // update the buttons using "curr_list"
            int stopper = buttonArr.Length;
            // Only min(button count, page size) buttons get an image. For example, 11 keys on 49
            // buttons fill buttons 0 to 10.
            if (this.curr_list.Count < stopper)
            {
                stopper = this.curr_list.Count;
            }
            for (int i = 0; i < stopper; i++)
            {
                // The lookup uses the category's thumbnail dictionary, so every key in a filter
                // file must also appear in that category's sorting.txt; otherwise the Dictionary
                // indexer throws KeyNotFoundException.
                buttonArr[i].BackgroundImage = this.curr_thumb[this.curr_list[i]];

            }
            // Buttons without a key are disabled, so clicks only reach buttons that show an emoji.
            if (stopper < buttonArr.Length)
            {
                for (int i = stopper; i < buttonArr.Length; i++)
                {
                    buttonArr[i].Enabled = false;
                }
            }
        }

        /// <summary>
        /// Must run once before any other member is used. Calling it again would throw, because the
        /// dictionaries are not cleared and Add rejects existing keys.
        /// </summary>
        public void Init()
        {
            // Initilises a database of all the emojis

            // Keys of every category are loaded first
            string sp_path = this.base_dir + "smileys_people\\";
            // Keys are loaded before the dictionaries because MakeDictionary iterates each key
            // list to know which data and image files to read.
            this.sp_keys = LoadAllKeys(sp_path + "sorting.txt");

            string as_path = this.base_dir + "activity_sports\\";
            this.as_keys = LoadAllKeys(as_path + "sorting.txt");

            string an_path = this.base_dir + "animals_nature\\";
            this.an_keys = LoadAllKeys(an_path + "sorting.txt");

            string fl_path = this.base_dir + "flags\\";
            this.fl_keys = LoadAllKeys(fl_path + "sorting.txt");

            string fd_path = this.base_dir + "food_drink\\";
            this.fd_keys = LoadAllKeys(fd_path + "sorting.txt");

            string ob_path = this.base_dir + "objects\\";
            this.ob_keys = LoadAllKeys(ob_path + "sorting.txt");

            string tp_path = this.base_dir + "travel_places\\";
            this.tp_keys = LoadAllKeys(tp_path + "sorting.txt");

            string sy_path = this.base_dir + "symbols\\";
            this.sy_keys = LoadAllKeys(sy_path + "sorting.txt");

            // then the titles, emojis and thumbnails of each category
            MakeDictionary(sp_path, this.sp_keys, this.sp_title, this.sp_emo, this.sp_thumb);
            MakeDictionary(as_path, this.as_keys, this.as_title, this.as_emo, this.as_thumb);
            MakeDictionary(an_path, this.an_keys, this.an_title, this.an_emo, this.an_thumb);
            MakeDictionary(fl_path, this.fl_keys, this.fl_title, this.fl_emo, this.fl_thumb);
            MakeDictionary(fd_path, this.fd_keys, this.fd_title, this.fd_emo, this.fd_thumb);
            MakeDictionary(ob_path, this.ob_keys, this.ob_title, this.ob_emo, this.ob_thumb);
            MakeDictionary(tp_path, this.tp_keys, this.tp_title, this.tp_emo, this.tp_thumb);
            MakeDictionary(sy_path, this.sy_keys, this.sy_title, this.sy_emo, this.sy_thumb);

            // Filters load last. Their lists are only looked up at display time, so Update depends
            // on the category thumbnails being complete by then.
            this.LoadAllFilters();
        }
    }

}
