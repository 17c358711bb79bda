/*
 * Password input control that wraps an inner PasswordBox and keeps its text in sync with a
 * bindable Password property in both directions. Typing updates Password through the
 * PasswordChanged handler, and setting Password from a binding writes back to the inner box
 * through the property callback. A watermark shows only while the box is unfocused and empty. It
 * is recomputed on each password change and whenever focus is gained or lost, after the focus
 * handlers update the FocusPassword field. ShowPassword is a flag that a command toggles.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace ZalveLor.Controls.CustomTextBox
{
    /// <summary>
    /// Логика взаимодействия для CustomPasswordBox.xaml
    /// </summary>
    public partial class CustomPasswordBox
	{
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(nameof(Password), typeof(string), typeof(CustomPasswordBox), new PropertyMetadata("", OnPasswordChangeCallback));

        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register(nameof(PasswordChar), typeof(char), typeof(CustomPasswordBox), new FrameworkPropertyMetadata('*'));

        private static void OnPasswordChangeCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not CustomPasswordBox passwordBox)
                return;

            // The comparison stops an echo: when the change came from the inner box, the texts
            // already match, so nothing is written back and the inner box raises no further
            // PasswordChanged.
            if (passwordBox.PasswordBox.Password != passwordBox.Password)
                passwordBox.PasswordBox.Password = passwordBox.Password;

            UpdateWatermarkVisibility(passwordBox);
        }

		/// <summary>
		/// This is a plain field, not a dependency property, so changing it alone does not refresh
		/// the watermark; the focus handlers call UpdateWatermarkVisibility right after setting it.
		/// </summary>
		public bool FocusPassword = false;
		public CustomPasswordBox()
        {
            InitializeComponent();
        }

        public string Password
        {
            get
            {
                return (string)GetValue(PasswordProperty);
            }

            set
            {
	            SetValue(PasswordProperty, value);
            }
        }

        public char PasswordChar
        {
            get
            {
                return (char)GetValue(PasswordCharProperty);
            }

            set
            {
                SetValue(PasswordCharProperty, value);
            }
        }

        public static void UpdateWatermarkVisibility(CustomPasswordBox passwordBox)
        {
            // Example: unfocused with Password null or empty gives Visible; any typed character,
            // or having focus, gives Collapsed.
            passwordBox.WatermarkVisibility = !passwordBox.FocusPassword && string.IsNullOrEmpty(passwordBox.Password) ? Visibility.Visible : Visibility.Collapsed;
        }

        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(CustomPasswordBox));

        public string Watermark
        {
            get
            {
                return (string)GetValue(WatermarkProperty);
            }

            set
            {
	            SetValue(WatermarkProperty, value);
            }
        }

        public static readonly DependencyProperty WatermarkVisibilityProperty = DependencyProperty.Register(nameof(WatermarkVisibility), typeof(Visibility), typeof(CustomPasswordBox), new PropertyMetadata(Visibility.Visible));

        public Visibility WatermarkVisibility
        {
            get
            {
                return (Visibility)GetValue(WatermarkVisibilityProperty);
            }

            set
            {
                SetValue(WatermarkVisibilityProperty, value);
            }
        }

        private void PasswordBoxOnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (sender is not System.Windows.Controls.PasswordBox passwordBox)
                return;

            // Writing Password runs OnPasswordChangeCallback, which finds the texts equal and only
            // updates the watermark.
            Password = passwordBox.Password;
        }

        public static readonly DependencyProperty ShowPasswordProperty = DependencyProperty.Register(nameof(ShowPassword), typeof(bool), typeof(CustomPasswordBox), new PropertyMetadata(false));

        public bool ShowPassword
        {
            get
            {
                return (bool)GetValue(ShowPasswordProperty);
            }

            set
            {
	            SetValue(ShowPasswordProperty, value);
            }
        }

        public ICommand ShowPasswordCommand
        {
            get
            {
                // Each read builds a new RelayCommand; executing it flips ShowPassword, e.g. false
                // to true, and back again on the next execution.
                return new RelayCommand(() => ShowPassword = !ShowPassword);
            }
        }

        private void PasswordBoxOnGotFocus(object sender, RoutedEventArgs e)
        {
            FocusPassword = true;
            UpdateWatermarkVisibility(this);
        }

        private void PasswordBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            FocusPassword = false;
            UpdateWatermarkVisibility(this);
        }
    }
}
