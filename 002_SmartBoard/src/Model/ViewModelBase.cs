/*
 * Gives each derived view model a Lang property that returns the shared Common.Lang.
 */
using SmartBoard.Common;

namespace SmartBoard.Model
{
    public class ViewModelBase : ModelBase
    {
        public LangModel Lang { get { return Common.Lang; } }
    }
}
