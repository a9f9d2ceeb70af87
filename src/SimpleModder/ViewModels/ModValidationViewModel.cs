/*
 * Declares a view model with an empty constructor and nothing else.
 */
using System.Diagnostics.CodeAnalysis;

namespace SimpleModder.ViewModels
{
    public class ModValidationViewModel
    {
        public ModValidationViewModel()
        {
        }
    }
}
