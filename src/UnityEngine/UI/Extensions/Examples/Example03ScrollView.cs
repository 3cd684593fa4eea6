/*
 * Same wiring as the second example for a different cell type: position events from the controller
 * feed UpdatePosition, and UpdateData sets the cells, tells the controller their count and
 * refreshes contents.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{
    public class Example03ScrollView : FancyScrollView<Example03CellDto>
    {
        [SerializeField] private ScrollPositionController scrollPositionController;

        new void Awake()
        {
            base.Awake();

            scrollPositionController.OnUpdatePosition.AddListener(UpdatePosition);
        }

        public void UpdateData(List<Example03CellDto> data)
        {
            cellData = data;

            scrollPositionController.SetDataCount(cellData.Count);
            UpdateContents();
        }
    }
}
