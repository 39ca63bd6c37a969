/*
 * Declares TransparentHeaderCell, a TextCell subclass with no members of its own.
 */
using Xamarin.Forms;

namespace Radiatori
{
    class TransparentHeaderCell : TextCell
    {
    }
}
