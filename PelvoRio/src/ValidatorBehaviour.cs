using Xamarin.Forms;

namespace PelvoRio
{
    /// <summary>
    /// Checks an entry's text each time it changes and puts the result in IsValid; empty text is
    /// never valid. When ConfirmTo is set (bound to another entry's Text), the text must also equal
    /// it: IsConfirmToMatch tells that part alone, and a change of ConfirmTo checks again. Until
    /// the first check, IsValid keeps the value given in XAML.
    /// </summary>
    public abstract class ValidatorBehaviour : Behavior<Entry>
    {
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create<ValidatorBehaviour, bool>(p => p.IsValid, false);

        public static readonly BindableProperty ConfirmToProperty =
            BindableProperty.Create<ValidatorBehaviour, string>(p => p.ConfirmTo, null,
                propertyChanged: (bindable, oldValue, newValue) => ((ValidatorBehaviour)bindable).Validate());

        public static readonly BindableProperty IsConfirmToMatchProperty =
            BindableProperty.Create<ValidatorBehaviour, bool>(p => p.IsConfirmToMatch, false);

        private Entry _Entry;

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public string ConfirmTo
        {
            get { return (string)GetValue(ConfirmToProperty); }
            set { SetValue(ConfirmToProperty, value); }
        }

        public bool IsConfirmToMatch
        {
            get { return (bool)GetValue(IsConfirmToMatchProperty); }
            set { SetValue(IsConfirmToMatchProperty, value); }
        }

        /// <summary>
        /// The format check of non-empty text.
        /// </summary>
        protected abstract bool IsTextValid(string text);

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            _Entry = bindable;
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            _Entry = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            Validate();
        }

        private void Validate()
        {
            // ConfirmTo's binding is applied before the behaviour is attached.
            if (_Entry == null)
                return;

            string text = _Entry.Text ?? string.Empty;
            bool confirming = IsSet(ConfirmToProperty);
            IsConfirmToMatch = text == (ConfirmTo ?? string.Empty);
            IsValid = text.Length > 0 && IsTextValid(text) && (!confirming || IsConfirmToMatch);
        }
    }
}
