/*
 * Shared colours and the recent-items section title used across the app's pages.
 */
using System;

using Xamarin.Forms;

namespace Radiatori
{
    public static class UIConstants
    {
        public static Color BackgroundColor = Color.FromHex("#50788f");
        public static Color titleColor = Color.White;
        public static Color subtitleColor = Color.Silver;
        public static String recentItemsTitle = "RECENTI";

        public static Color buttonColor = Color.FromHex("#F4C115");
        /// <summary>
        /// Static initializers run in textual order, so buttonColor must stay above the fields that
        /// copy it; Color is a struct, so later changes to buttonColor don't reach them.
        /// </summary>
        public static Color recentSectionHeaderBackgroundColor = buttonColor;
        
        
        public static Color sectionHeaderBackgroundColor = Color.FromHex("7592a7");

        public static Color sectionIndexTextColor = titleColor;
        public static Color sectionHeaderTitleColor = buttonColor;

        public static Color actionItemButtonColor = Color.Black;
    }
}
