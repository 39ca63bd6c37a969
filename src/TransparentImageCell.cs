/*
 * Declares TransparentImageCell, an ImageCell subclass with no members of its own.
 */
using Xamarin.Forms;

namespace Radiatori
{
    class TransparentImageCell : ImageCell
    {
    }
}
