/*
 * Builds the ball skin table from a CSV sheet. Each data row becomes a BallSkin stored in Skins
 * under its numeric id written as a string, and Main assigns the result to GameSkinManager.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class BallSkinConfig : CSVReader
{
    public class Attribute
    {
        public const string id = "id";
        public const string file_name = "file_name";
        public const string trail_color = "trail_color";
        public const string joint_anchor = "joint_anchor";
        public const string price = "price";
    }

    public Dictionary<string, BallSkin> Skins = new Dictionary<string, BallSkin>();

    public BallSkinConfig(string path, int dataBeginRow = 1)
        : base(path, dataBeginRow)
    {
        for(int i = 1; i < RowCount; i ++)
        {
            BallSkin skin = new BallSkin();
            skin.Name = GetStringElementByAttribute(i, Attribute.file_name);
            // The anchor cell holds two numbers split by '|'. Parsing with the invariant culture
            // keeps '.' as the decimal point on any device locale, so "0.5|-0.2" gives (0.5,
            // -0.2), and a cell without '|' throws IndexOutOfRangeException.
            string[] anchor = GetStringElementByAttribute(i, Attribute.joint_anchor).Split('|');
            skin.JointAnchor = new Vector2(float.Parse(anchor[0], CultureInfo.InvariantCulture), float.Parse(anchor[1], CultureInfo.InvariantCulture));
            int id = GetIntElementByAttribute(i, Attribute.id);
            // Dictionary.Add throws on a repeated id, so every row needs a distinct id.
            Skins.Add(id + "", skin);
            skin.ID = id + "";
            skin.TrailColor = new Color();
            // The sheet stores the colour without '#', so "ff8800" becomes "#ff8800" before it is
            // parsed.
            ColorUtility.TryParseHtmlString("#" + GetStringElementByAttribute(i, Attribute.trail_color), out skin.TrailColor);
            skin.Price = GetIntElementByAttribute(i, Attribute.price);
        }
    }
}
