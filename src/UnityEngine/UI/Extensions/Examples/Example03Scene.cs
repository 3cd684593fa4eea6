/*
 * On start, builds twenty cell records labelled Cell 0 to Cell 19 and passes them to the
 * serialized scroll view.
 */
using System.Linq;
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03Scene : MonoBehaviour
    {
        [SerializeField] private Example03ScrollView scrollView;

        void Start()
        {
            var itemList = Enumerable.Range(0, 20)
                                     .Select(i => new Example03CellDto { Message = $"Cell {i}" })
                                     .ToList();
            scrollView.UpdateData(itemList);
        }
    }
}
