using System;
using Lanrilin.MVVM;

namespace Lanrilin.App.Datalyzer.ViewModels
{
    /// <summary>
    /// What the DatalyzerView shows: the Datalyzer's config and its grids of values.
    /// </summary>
    public class DatalyzerViewModel : ViewModelBase
    {
        public Datalyzer datalyzer;

        public DatalyzerViewModel(Datalyzer datalyzer)
        {
            this.datalyzer = datalyzer;
        }

        /// <summary>
        /// The Datalyzer's grids, handed on while the view is subscribed.
        /// </summary>
        public event Action<double?[,]> GridValuesChanged
        {
            add { datalyzer.GridValuesChanged += value; }
            remove { datalyzer.GridValuesChanged -= value; }
        }

        /// <summary>
        /// Raised when the config has changed in a way the view applies on refresh (DataPipes).
        /// </summary>
        public event Action ConfigChanged = delegate { };

        protected void OnConfigChanged()
        {
            ConfigChanged();
        }
    }
}
