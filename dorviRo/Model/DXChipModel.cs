/*
 * A plain data holder for a selectable, described item with an image; setting its properties
 * raises no change notification.
 */
namespace dorviRo.Model
{
    public class DXChipModel
    {
        public int TabIndex { get; set; }

        public string Code { get; set; }
        public string ImagePath { get; set; }

        public string Desc { get; set; }

        public bool IsSelected { get; set; }
        public DXChipModel()
        {

        }


    }
}
