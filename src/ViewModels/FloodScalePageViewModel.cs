/*
 * Supplies the flood scale page with its severity stages. On Initialize it looks up the stage
 * array in the device cache under a fixed key. On a miss it builds the five built-in stages and
 * writes them back, so a later Initialize finds the key and reads them instead of rebuilding.
 * Stages is set through SetProperty so bound views see the change, and the constructor takes the
 * page title from the en_us resource.
 */
using Prism.Commands;
using MELLERIX.Services;
using Prism.Navigation;
using MELLERIX.Models;

using MELLERIX.Localization;

namespace MELLERIX.ViewModels
{
    public class FloodScalePageViewModel : BaseViewModel
    {
        private readonly ICacheService _cacheService;
        private Stage[] _stages;

        public FloodScalePageViewModel(ICacheService cacheService, ILoggerService loggerService) : base(loggerService)
        {
            _cacheService = cacheService;
            Title = en_us.FloodScalePageTitle;
        }


        public Stage[] Stages
        {
            get => _stages;
            set => SetProperty(ref _stages, value);
        }


        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // This key must match the one written on the miss path below; otherwise the lookup
            // never hits and the stages are rebuilt and stored on every visit.
            if (_cacheService.Device.Exists("flood-scale-stages"))
            {
                Stages = _cacheService.Device.GetObject<Stage[]>("flood-scale-stages");
            }
            else
            {
                Stages = PopulateStages();
                // Runs after Stages is assigned, so the value cached is the array the page is now
                // showing.
                _cacheService.Device.AddOrUpdateValue("flood-scale-stages", Stages);
            }
        }

        /// <summary>
        /// Stages run 1 to 5 in rising severity; each Xamarin colour converts to
        /// System.Drawing.Color.
        /// </summary>
        private Stage[] PopulateStages()
        {
            return new Stage[]
            {
                new Stage(1, Xamarin.Forms.Color.FromHex("#2b9d0b"), new string[] { "Nuisance street flooding", "Frontage road flooding", "Minor isolated impacts" }),
                new Stage(2, Xamarin.Forms.Color.FromHex("#e7b301"), new string[] {"Localized flash flooding", "Impact isolated to certain areas (i.e. only Katy)"}),
                new Stage(3, Xamarin.Forms.Color.FromHex("#e17d02"), new string[] {"Significant flash flooding", "100s of homes flooded", "Long-duration event"}),
                new Stage(4, Xamarin.Forms.Color.FromHex("#dd0605"), new string[] {"Significant flooding", "1000s of homes flooded", "Partial city shutdown"}),
                new Stage(5, Xamarin.Forms.Color.FromHex("#73157a"), new string[] {"Massive & severe event", "100,000s of homes flooded", "Multi-day city shutdown"}),
            };
        }
    }
}
