/*
 * Element that can be marked as selected and as deselected.
 */
namespace MelleVex.Data
{
    public interface ISelectable
    {
        void Select();
        void Deselect();
    }
}
