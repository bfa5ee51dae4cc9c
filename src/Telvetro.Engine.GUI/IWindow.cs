/*
 * Declares an empty interface for windows; it requires no members.
 */
namespace Telvetro.Engine.GUI
{
    public interface IWindow
    {
    }
}
