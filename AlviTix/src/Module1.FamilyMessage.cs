// Stands in for the family message window, whose screen and code are not in the repository: the
// member ShowFamilyMessageWindow calls. No window is created and the host gets no handle back.
internal partial class Module1
{
    internal static unsafe HWND__* CreateFamilyMessageWindow(HWND__* hwndParent, int actionID)
    {
        return null;
    }
}
