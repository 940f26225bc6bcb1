/*
 * A Text component that shows the localized string for its key. It updates whenever the
 * localization manager's observable emits and subscribes again when the key changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Zenject;

namespace UnityEngine.UI
{
    [ExecuteInEditMode]
    public class LocalizedText : Text
    {
        [SerializeField]
        private string _LocalizationKey = default(string);

        IDisposable _disposable;

        [Inject]
        ILocalizationManager LocalizationManagerInstance;

        [Inject]
        void Localize()
        {
            // Does nothing until the manager is injected. Zenject then calls this method, so a key
            // set earlier is still applied.
            if( LocalizationManagerInstance != null )
            {
                // Drops the previous subscription so updates for an old key cannot overwrite the
                // new text.
                if( !_disposable.IsNull() )
                {
                    _disposable.Dispose();
                }

                _disposable = LocalizationManagerInstance.LocalizeAsObservable( LocalizationKey ).Subscribe( ( t ) =>
                {
                    text = t ;
                } );
            }
        }
        public string LocalizationKey
        {
            get { return _LocalizationKey ; }
            set 
            {
                if( _LocalizationKey != value )
                {
                    _LocalizationKey = value;
                    Localize();
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Stops updates to the text once the component is destroyed.
            if( !_disposable.IsNull() )
            {
                _disposable.Dispose(); 
            }
        }
    }
}
