/*
 * One shared Prism CompositeCommand; executing it runs every command registered to it.
 */
using Prism.Commands;

namespace LiveCapture.Utility
{
    public static class ApplicationCommands
    {
        public static CompositeCommand UpdateMenuItems = new CompositeCommand();
    }
}
