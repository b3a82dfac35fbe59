/*
 * Picks the shortcuts view model that matches the language of the translation that was current
 * when the factory was built. German, French, Italian and Spanish each get their own view model
 * class, and every other language gets the default ShortcutsViewModel. Every view model is built
 * with the same event aggregator and dispatcher that were passed to the factory.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Localizer;
using Common.Localizer.Enums;
using Sydalin.DAM.AppBase.ViewModels;
using Prism.Events;

namespace Sydalin.DAM.AppBase.Factories
{
    public class ShortcutsViewModelFactory : IShortcutsViewModelFactory
    {
        private readonly Common.Localizer.Interfaces.ITranslationData _currentTranslation;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDispatcher _dispatcher;

        public ShortcutsViewModelFactory(IEventAggregator eventAggregator, IDispatcher dispatcher)
        {
            _eventAggregator = eventAggregator.OrThrowIfNull(nameof(eventAggregator));
            _dispatcher = dispatcher.OrThrowIfNull(nameof(dispatcher));
            // The translation object is captured once here, and each call to GetShortcutsViewModel
            // reads its Language again.
            _currentTranslation = Translator.Instance.GetCurrentTranslation();
        }

        public IShortcutsViewModel GetShortcutsViewModel()
        {
            IShortcutsViewModel result;

            // A new view model is built on every call and nothing is cached, so two calls never
            // share an instance.
            switch (_currentTranslation.Language)
            {
                case TranslationLanguagesEnum.German:
                {
                    result = new ShortcutsDeViewModel(_eventAggregator, _dispatcher);
                    break;
                }

                case TranslationLanguagesEnum.French:
                {
                    result = new ShortcutsFrViewModel(_eventAggregator, _dispatcher);
                    break;
                }
                
                case TranslationLanguagesEnum.Italian:
                {
                    result = new DefaultShortcutsItViewModel(_eventAggregator, _dispatcher);
                    break;
                }

                case TranslationLanguagesEnum.Spanish:
                {
                    result = new ShortcutsEsViewModel(_eventAggregator, _dispatcher);
                    break;
                }

                // Any enum value without its own case, including English or an unknown language,
                // ends up here.
                default:
                {
                    result = new ShortcutsViewModel(_eventAggregator, _dispatcher);
                    break;
                }
            }

            return result;
        }
    }
}
