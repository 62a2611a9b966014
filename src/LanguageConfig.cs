/*
 * Loads localised UI text from a CSV sheet into one dictionary per language, keyed by text id, and
 * Main hands these dictionaries to GameLanguagesManager. TextID lists the id strings that are
 * meant to match the sheet's text_id column, and Attribute names the columns each row is read
 * from. Every row adds one entry to the English dictionary and one to the Chinese dictionary, so
 * both hold the same set of keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageConfig : CSVReader
{
    /// <summary>
    /// A constant only finds text if its value, not its member name, equals a text_id cell in the
    /// sheet, so changing a value means changing the sheet too.
    /// </summary>
    public class TextID
    {
        public const string levels = "levels";
        public const string challenge = "challenge";
        public const string lock_challenge_mode_text = "lock_challenge_mode_text";
        public const string ball_style = "ball_style";
        public const string settings = "settings";

        public const string congratulations = "congratulations";
        public const string expect_more_levels_content = "expect_more_levels_content";
        public const string rate = "rate";

        public const string level = "level";
        public const string no_ads = "no_ads";

        public const string selected = "selected";

        public const string pause = "pause";
        public const string replay = "replay";
        public const string next = "next";
        public const string quit = "quit";

        public const string win_dialog_title = "win_dialog_title";
        public const string fail_dialog_title = "fail_dialog_title";
        public const string fail_dialog_des_1 = "fail_dialog_des_1";
        public const string fail_dialog_des_2 = "fail_dialog_des_2";
        public const string fail_dialog_des_3 = "fail_dialog_des_3";

        public const string finish_dialog_des = "finish_dialog_des";
        public const string finish_dialog_new_score = "finish_dialog_new_score";

        public const string newskin_dialog_title = "newskin_dialog_title";
        public const string newskin_dialog_des = "newskin_dialog_des";
        public const string try_new_skin = "try_new_skin";

        public const string best_score = "best_score";

        public const string continue_game = "continue_game";

        public const string reward_video_is_loading = "reward_video_is_loading";

        public const string loading = "loading";

        public const string tutorial_dif_size_ball = "tutorial_dif_size_ball";
        public const string tutorial_unstable_node = "tutorial_unstable_node";
        public const string tutorial_snipe_node = "tutorial_snipe_node";
        public const string tutorial_obstacle = "tutorial_obstacle";
        public const string tutorial_acc_line = "tutorial_acc_line";
        public const string tutorial_dec_line = "tutorial_dec_line";
        public const string tutorial_acc_ball = "tutorial_acc_ball";
        public const string tutorial = "tutorial";
        public const string ok = "ok";

        /// <summary>
        /// The _new_control variants are keys separate from the plain ones, so each one needs its
        /// own row in the sheet.
        /// </summary>
        public const string tutorial_newplayer_1 = "tutorial_newplayer_1";
        public const string tutorial_newplayer_2 = "tutorial_newplayer_2";
        public const string tutorial_newplayer_1_new_control = "tutorial_newplayer_1_new_control";
        public const string tutorial_newplayer_2_new_control = "tutorial_newplayer_2_new_control";
        public const string tutorial_newplayer_3 = "tutorial_newplayer_3";
        public const string tutorial_newplayer_perfect = "tutorial_newplayer_perfect";

        public const string iap_initing = "iap_initing";
        public const string already_purchased = "already_purchased";

        public const string thanks_for_purchase = "thanks_for_purchase";
        public const string restore_finish = "restore_finish";

        public const string store = "store";

        public const string perfect = "perfect";

        public const string yes = "yes";
        public const string no = "no";
        public const string sure_to_buy_ball_style = "sure_to_buy_ball_style";

        public const string not_enough_coins = "not_enough_coins";
        public const string get_free_coins = "get_free_coins";

        public const string coins = "coins";

        public const string win_dialog_title_2 = "win_dialog_title_2";

        public const string timeout = "timeout";
        public const string add_time = "add_time";
    }

    /// <summary>
    /// Column header names passed to GetStringElementByAttribute to pick a cell in a row.
    /// </summary>
    public class Attribute
    {
        public const string text_id = "text_id";
        public const string english = "english";
        public const string chinese = "chinese";
    }

    /// <summary>
    /// The outer key is the language and the inner map goes from text id to display text; Main
    /// passes on this same dictionary object rather than a copy.
    /// </summary>
    public Dictionary<SystemLanguage, Dictionary<string, string>> LanguageConfigs = new Dictionary<SystemLanguage, Dictionary<string, string>>();

    /// <summary>
    /// Passes 2 as the default first data row to the base reader, where the other config readers
    /// pass 1.
    /// </summary>
    public LanguageConfig(string path, int dataBeginRow = 2) : base(path, dataBeginRow)
    {
        // Only English and Chinese get a dictionary. Supporting another language needs a
        // dictionary here, a column in Attribute and a fill line in the loop.
        LanguageConfigs.Add(SystemLanguage.English, new Dictionary<string, string>());
        LanguageConfigs.Add(SystemLanguage.Chinese, new Dictionary<string, string>());
        for(int i = 1; i < RowCount; i++)
        {
            string textId = GetStringElementByAttribute(i, Attribute.text_id);

            // Dictionary.Add throws on a repeated text_id, so an id that appears twice in the
            // sheet stops loading at that row.
            LanguageConfigs[SystemLanguage.English].Add(textId, GetStringElementByAttribute(i, Attribute.english));
            LanguageConfigs[SystemLanguage.Chinese].Add(textId, GetStringElementByAttribute(i, Attribute.chinese));
        }
    }
}
