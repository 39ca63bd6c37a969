/*
 * Base tabbed page whose DisplayActionSheet is a new member forwarding unchanged to TabbedPage's
 * own.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Radiatori
{
    public abstract class MyTabbedPage : TabbedPage
    {
        public new Task<String> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons) =>
            base.DisplayActionSheet(title, cancel, destruction, buttons);
    }
}
