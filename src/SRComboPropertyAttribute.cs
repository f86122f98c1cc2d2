/*
 * Combo property attribute that localizes its DisplayList and ValueList on read through
 * MenuResourceHelper. It falls back to the stored text when no resource matches.
 */
using GrapeCity.Forguncy.Plugin;

namespace Forguncy.CustomMenu;

public class SRComboPropertyAttribute:ComboPropertyAttribute
{
    public override string DisplayList
    {
        get => MenuResourceHelper.GetString(base.DisplayList);
        set => base.DisplayList = value;
    }

    public override string ValueList
    {
        get => MenuResourceHelper.GetString(base.ValueList);
        set => base.ValueList = value;
    }
}
