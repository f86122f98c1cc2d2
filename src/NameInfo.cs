/*
 * Observable name whose DisplayName is the application resource for Value, or Value itself when no
 * resource exists.
 */
using System;
using CommonUtilities;
using GrapeCity.Forguncy.Plugin.Services;

namespace Forguncy.CustomMenu;

public class NameInfo: PropertyChangedObjectBase
{
    public event Action<string> ValueChanged;
    private string _value;
    public string Value
    {
        get => _value;
        set
        {

            if (_value != value)
            {
                // Handlers run before the field is updated, so they still read the old Value.
                ValueChanged?.Invoke(value);
                _value = value;
                OnPropertyChanged(nameof(Value));
            }

            // Raised even when Value is unchanged, so bindings re-read the localized name.
            OnPropertyChanged(nameof(DisplayName));
        }
    }
    public string DisplayName => PluginResourceProvider.MultiLanguageService.GetApplicationResource(Value) ?? Value;
}
