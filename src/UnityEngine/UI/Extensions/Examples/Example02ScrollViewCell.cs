namespace UnityEngine.UI.Extensions.Examples
{
    /// <summary>
    /// A cell of the inertia example; the context's press callback receives it.
    /// </summary>
    public class Example02ScrollViewCell : MonoBehaviour
    {
    }
}
