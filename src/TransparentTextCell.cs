/*
 * Declares TransparentTextCell, a TextCell subclass with no members of its own.
 */
using Xamarin.Forms;

namespace Radiatori
{
    class TransparentTextCell : TextCell
    {
    }
}
