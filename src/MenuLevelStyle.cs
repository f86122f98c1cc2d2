/*
 * Holds the per-level appearance of a menu and its defaults: colours for the normal, hover and
 * selected states, plus font, sizes and icon dimensions. ColorHelper builds default level styles
 * by combining a theme's colour set with fixed size defaults, in which the first level differs
 * from all deeper levels. It can also switch an existing style to another theme while keeping the
 * style's font and size settings.
 */
using System;
using System.ComponentModel;
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu
{
    public class LevelStyle : ICloneable
    {
        [DefaultValue(null)]
        public string BackColor { get; set; }

        [DefaultValue(null)]
        public string ForeColor { get; set; }

        [DefaultValue(null)]
        public string SelectedBackColor { get; set; }

        [DefaultValue(null)]
        public string SelectedForeColor { get; set; }

        [DefaultValue(null)]
        public string HoverBackColor { get; set; }

        [DefaultValue(null)]
        public string HoverForeColor { get; set; }

        [DefaultValue(null)]
        public string FontFamily { get; set; }

        [DefaultValue(null)]
        public double? FontSize { get; set; }

        [DefaultValue(null)]
        public bool? Bold { get; set; }

        /// <summary>
        /// Non-nullable, so an unset height is 0 rather than null, unlike Width.
        /// </summary>
        [DefaultValue(0.0)]
        public double Height { get; set; }

        [DefaultValue(null)]
        public double? Width { get; set; }

        [DefaultValue(0.0)]
        public double IconHeight { get; set; }

        [DefaultValue(0.0)]
        public double IconWidth { get; set; }

        /// <summary>
        /// Every property is a string or a value type, so the copy shares no mutable state with
        /// this style.
        /// </summary>
        public object Clone()
        {
            return new LevelStyle
            {
                BackColor = BackColor,
                ForeColor = ForeColor,
                SelectedBackColor = SelectedBackColor,
                SelectedForeColor = SelectedForeColor,
                HoverBackColor = HoverBackColor,
                HoverForeColor = HoverForeColor,
                FontFamily = FontFamily,
                FontSize = FontSize,
                Bold = Bold,
                Height = Height,
                Width = Width,
                IconWidth = IconWidth,
                IconHeight = IconHeight,
            };
        }
    }

    /// <summary>
    /// Default sizes are split into first-level values and values shared by every deeper level.
    /// Index 0 maps to the Level1 fields, and any higher index maps to the GE_Level2 fields.
    /// </summary>
    public static class ColorHelper
    {
        public static readonly double DefaultFontSize_Level1 = 17.33;

        public static readonly double DefaultFontSize_GE_Level2 = 16;

        public static readonly double DefaultHeight_Level1 = 45;

        public static readonly double DefaultHeight_GE_Level2 = 40;

        public static readonly double DefaultIconWidthOrHeight_Level1 = 24;

        public static readonly double DefaultIconWidthOrHeight_GE_Level2 = 24;

        /// <summary>
        /// Starts from the theme colours and overwrites every size and weight field. Example: Dark
        /// at level index 1 yields background #393939, hover #4E4E4E, white text, font size 16,
        /// height 40, 24 by 24 icons and no bold.
        /// </summary>
        public static LevelStyle GetDefaultMenuLevelStyle(MenuColorTheme colorTheme, int levelIndex)
        {
            var style = GetDefaultMenuLevelColorStyle(colorTheme, levelIndex);

            if (levelIndex == 0)
            {
                style.FontSize = DefaultFontSize_Level1;
                style.Height = DefaultHeight_Level1;
                style.Width = null;
                style.IconWidth = DefaultIconWidthOrHeight_Level1;
                style.IconHeight = DefaultIconWidthOrHeight_Level1;
                style.Bold = true;
            }
            else
            {
                style.FontSize = DefaultFontSize_GE_Level2;
                style.Height = DefaultHeight_GE_Level2;
                style.Width = null;
                style.IconWidth = DefaultIconWidthOrHeight_GE_Level2;
                style.IconHeight = DefaultIconWidthOrHeight_GE_Level2;
                style.Bold = false;
            }

            return style;
        }

        /// <summary>
        /// Only the background differs between level 0 and deeper levels; hover, selected and text
        /// colours are the same at every level of a theme. A theme outside the three cases returns
        /// a style with every colour null.
        /// </summary>
        private static LevelStyle GetDefaultMenuLevelColorStyle(MenuColorTheme colorTheme, int levelIndex)
        {
            var style = new LevelStyle();
            switch (colorTheme)
            {
                case MenuColorTheme.Gray:
                    if (levelIndex == 0)
                    {
                        style.BackColor = "#D6D8DA";
                    }
                    else
                    {
                        style.BackColor = "#E6E7E9";
                    }

                    style.HoverBackColor = "#E2E3E5";
                    style.SelectedBackColor = "#C6C8CC";

                    style.ForeColor = "black";
                    style.HoverForeColor = "black";
                    style.SelectedForeColor = "black";

                    break;
                case MenuColorTheme.Blue:
                    if (levelIndex == 0)
                    {
                        style.BackColor = "#C8E1F5";
                    }
                    else
                    {
                        style.BackColor = "#DEEFFF";
                    }

                    style.HoverBackColor = "#CDEAFF";
                    style.SelectedBackColor = "#B2D0EB";

                    style.ForeColor = "black";
                    style.HoverForeColor = "black";
                    style.SelectedForeColor = "black";
                    break;
                case MenuColorTheme.Dark:
                    if (levelIndex == 0)
                    {
                        style.BackColor = "#222222";
                    }
                    else
                    {
                        style.BackColor = "#393939";
                    }

                    style.HoverBackColor = "#4E4E4E";
                    style.SelectedBackColor = "#5A5A5A";

                    style.ForeColor = "white";
                    style.HoverForeColor = "white";
                    style.SelectedForeColor = "white";
                    break;
            }
            return style;
        }

        /// <summary>
        /// Returns a new style instead of editing the given one. Colours come from the new theme
        /// for this level, while font family, font size, height, width, icon size and bold are
        /// carried over, so any custom colours on the old style are discarded.
        /// </summary>
        public static LevelStyle ChangeMenuColorTheme(LevelStyle style, MenuColorTheme changedColorTheme, int levelIndex)
        {
            var colorStyle = GetDefaultMenuLevelColorStyle(changedColorTheme, levelIndex);

            colorStyle.FontFamily = style.FontFamily;
            colorStyle.FontSize = style.FontSize;
            colorStyle.Height = style.Height;
            colorStyle.Width = style.Width;
            colorStyle.IconWidth = style.IconWidth;
            colorStyle.IconHeight = style.IconHeight;
            colorStyle.Bold = style.Bold;

            return colorStyle;
        }
    }
}
