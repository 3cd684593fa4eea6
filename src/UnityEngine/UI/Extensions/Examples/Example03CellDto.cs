/*
 * Carries one message string as the data for one scroll cell.
 */
namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03CellDto
    {
        public string Message;
    }
}
