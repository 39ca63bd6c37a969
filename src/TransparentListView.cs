/*
 * Declares TransparentListView, a ListView subclass with no members of its own.
 */
using Xamarin.Forms;

namespace Radiatori
{
    class TransparentListView : ListView
    {
    }
}
