/*
 * Declares BiggerEditor, an Editor subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace Radiatori
{
    public class BiggerEditor : Editor
    {
    }
}
