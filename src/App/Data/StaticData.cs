/*
 * Holds the game's loaded data: texts, settings, dialogs, score bands and dialog overrides. Text
 * and dialog lookups run against case-insensitive dictionaries. These dictionaries are built
 * lazily on first use, so the lists must be filled before the first lookup, and later changes to
 * them are not seen. Text keys containing "star" followed by a digit and an underscore are also
 * grouped by that digit for random picks.
 */
using System.Collections.Generic;
using Unity.Components.Logs;
using UnityEngine;
using System.Text.RegularExpressions;
using System;

namespace App.Data
{
	public class StaticData
	{
        /// <summary>
        /// Captures one digit after "star", so a key like "a_star3_b" is grouped under 3. Matches
        /// can hit more than once, putting one key into several groups.
        /// </summary>
        static Regex STAR_TEXT_PATTERN = new Regex(@"star(\d)_");

        public List<Text> Texts;
        public Settings Settings;
        public List<Dialog> Dialogs;
        public List<ScoreItem> Scores;
        public Dictionary<string, string> DialogsOverrides; 

        /// <summary>
        /// Maps a star digit to the lower-cased text keys, not the text values, that carry it.
        /// </summary>
        Dictionary<int, List<string>> _starsTexts;

        /// <summary>
        /// Returns one of those keys at random. Random.Range with ints excludes the upper bound,
        /// and a list exists only once a key was added, so the index is always valid.
        /// </summary>
        public string GetRandomStarText(int starIndex)
        {
            TryInitTexts();
            List<string> texts;
            if(_starsTexts.TryGetValue(starIndex, out texts))
                return texts[UnityEngine.Random.Range(0, texts.Count)];

            // A digit with no keys gives an empty string.
            return string.Empty;
        }

        public StaticData() {
            _starsTexts = new Dictionary<int, List<string>>(5);
            Texts = new List<Text>();
            Settings = new Settings();
            Dialogs = new List<Dialog>();
            Scores = new List<ScoreItem>();
            DialogsOverrides = new Dictionary<string, string>();
        }

		bool _textsInited;
		Dictionary<string, string> _texts;

        /// <summary>
        /// The flag is set before the loop, so the dictionaries are built once per instance even if
        /// Texts is still empty then.
        /// </summary>
        void TryInitTexts()
        {
            if (!_textsInited)
            {
                _textsInited = true;
                _texts = new Dictionary<string, string>();
                foreach (var t in Texts)
                {
                    var key = t.Key.ToLowerInvariant();
                    // After lower-casing, the first entry for a key wins; later duplicates are
                    // skipped, including for star grouping.
                    if (!_texts.ContainsKey(key))
                    {
                        _texts.Add(key, t.Value);

                        foreach (Match m in STAR_TEXT_PATTERN.Matches(key))
                        {
                            if (m.Groups.Count > 1)
                            {
                                var index = int.Parse(m.Groups[1].Value);
                                if (!_starsTexts.ContainsKey(index))
                                    _starsTexts.Add(index, new List<string>());
                                _starsTexts[index].Add(key);
                            }
                        }
                    }
                }
            }
        }

		/// <summary>
		/// The key is lower-cased before the lookup. On a miss a warning is logged and value ends
		/// as null, since TryGetValue writes the default.
		/// </summary>
		public bool TryGetText(string key, out string value)
		{				
            TryInitTexts();
			value = string.Empty;
			
			if(Texts == null)
				return false;

			var tkey = key.ToLowerInvariant();
			var success = _texts.TryGetValue(tkey, out value);
			
			if(!success)
				Log.Warning("text '{0}' not found", tkey);

			return success;
		}

		Dictionary<string, Dialog> _dialogs;
		/// <summary>
		/// Built on first call from Dialogs, keyed by lower-cased Id; the first dialog per id wins.
		/// </summary>
		public bool TryGetDialog(string id, out Dialog dialog)
		{
			if(_dialogs == null)
			{
				_dialogs = new Dictionary<string, Dialog>();
				foreach(var d in Dialogs)
				{
                    var key = d.Id.ToLowerInvariant();
					if(! _dialogs.ContainsKey(key))
						_dialogs.Add(key, d);
				}
			}

			// Keys are stored lower-case, so the id matches in any case.
			return _dialogs.TryGetValue(id.ToLowerInvariant(), out dialog);
		}

        /// <summary>
        /// Sorts Scores in place by Score on each call, then returns the Score of the band below
        /// the first item whose Value exceeds val. With (1,10),(2,20),(3,30): val 15 gives 1, val 5
        /// gives 1, val 35 gives 3. An empty list gives 0.
        /// </summary>
        public int GetScore(int val)
        {            
            int lastscore = 0;

            Scores.Sort((x, y) => x.Score - y.Score);
            for (int i = 0; i < Scores.Count; i++)
            {
                var item = Scores[i];
                if (val < item.Value)
                {
                    // A val under a threshold gets the band below it; under the first, the first.
                    if (i - 1 >= 0)
                        return Scores[i - 1].Score;
                    else
                        return item.Score;
                }

                lastscore = item.Score;
            }

            return lastscore;
        }

        public bool IsGameplayDone(int shots)
        {
            return shots >= Settings.TotalShots;
        }
	}

    /// <summary>
    /// Score is the result returned by GetScore; Value is the threshold it is compared against.
    /// </summary>
    public class ScoreItem
    {
        public int Score;
        public int Value;
    }

    public class Text
    {
        public string Key;
        public string Value;

        public Text(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class Dialog
    {
        public string Id;
        public float Duration;

        public bool NoSound;
    }

    public class Settings {

        public float OnCharDialogDuration;
        public int TotalShots;
        /// <summary>
        /// Initializer values remain when the deserialized data omits these fields.
        /// </summary>
        public float DialogSoundsBreakLength = 0.2f;

        public float PauseBeforeRestart = 9;
        public float PauseBeforeRestartSmall = 9;
    }
}
