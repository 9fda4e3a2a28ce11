// Stand-in for the Caliburn.Micro Filters recipe's ICanBeBusy, which no package serves.

namespace Caliburn.Micro.Recipes.Filters.Framework
{
    /// <summary>
    /// A model that can show that it is busy.
    /// </summary>
    public interface ICanBeBusy
    {
        bool IsBusy { get; set; }
    }
}
