/*
 * Declares the handler signature for jump selection changes, receiving JumpSelectEventArgs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalvatia.Jump
{
    public delegate void JumpSelectionChangedEventHandler(object sender, JumpSelectEventArgs e);
}
