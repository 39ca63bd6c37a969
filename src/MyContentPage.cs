/*
 * Base content page adding a forwarding DisplayActionSheet and two handlers that swap a lone zero
 * and empty text in numeric entries.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Radiatori
{
    public abstract class MyContentPage : ContentPage
    {
        public new Task<String> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
            base.DisplayActionSheet(title, cancel, destruction, buttons);

        /// <summary>
        /// Clears a numeric Entry whose text is exactly "0", so "0" becomes empty while "00" or
        /// "0.5" stay unchanged.
        /// </summary>
        public void CheckEmptyValue(object sender)
        {
            if (sender is Entry)
            {
                Entry entry = (Entry)sender;
                if (entry.Keyboard == Keyboard.Numeric)
                {
                    if (entry.Text != null && entry.Text.Equals("0"))
                    {
                        entry.Text = "";
                    }
                }
            }
        }

        public void CheckSetEmptyValue(object sender, EventArgs eventArgs)
        {
            if (sender is Entry)
            {
                Entry entry = (Entry)sender;
                if (entry.Keyboard == Keyboard.Numeric)
                {
                    // Setting "0" then "" ends with the same empty text but raises two Text
                    // changes, so bindings and handlers on Text see an update.
                    if (entry.Text != null && entry.Text.Equals(""))
                    {
                        entry.Text = "0";
                        entry.Text = "";
                    }
                }
            }
        }

    }
}
