/*
 * Adds an attached Placeholder property that shows hint text in a TextBox by writing the hint into
 * Text itself and painting it gray. Setting the property wires up focus and text-change handlers.
 * Gaining focus clears the hint, while losing focus or blank text while unfocused puts it back.
 * When other text arrives while unfocused, OnTextChanged switches to the theme's FOREGROUND brush.
 * Whether the hint is showing is judged by comparing Text with the placeholder and the foreground
 * color with gray.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Quasania.Core.Managers;

namespace Quasania.Core.UI.Extensions
{
    public static class TextBoxExtensions
    {
        public static readonly DependencyProperty PlaceholderProperty =
        DependencyProperty.RegisterAttached("Placeholder", typeof(string), typeof(TextBoxExtensions),
            new PropertyMetadata(null, OnPlaceholderChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static void SetPlaceholder(DependencyObject element, string value)
        {
            element.SetValue(PlaceholderProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(TextBox))]
        public static string GetPlaceholder(DependencyObject element)
        {
            return (string)element.GetValue(PlaceholderProperty);
        }

        private static void OnPlaceholderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not TextBox textBox)
                return;

            // Handlers are detached first so that repeated changes of the property never subscribe
            // twice. A null new value leaves them detached.
            textBox.LostFocus -= OnLostFocus;
            textBox.GotFocus -= OnGotFocus;
            textBox.TextChanged -= OnTextChanged;

            if (e.NewValue != null)
            {
                textBox.GotFocus += OnGotFocus;
                textBox.LostFocus += OnLostFocus;
                textBox.TextChanged += OnTextChanged;
            }

            // Инициализация плейсхолдера
            if (string.IsNullOrEmpty(textBox.Text) || string.IsNullOrWhiteSpace(textBox.Text))
            {
                textBox.Text = GetPlaceholder(textBox);
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
            }
        }

        /// <summary>
        /// Setting Text here raises TextChanged again. The second pass finds the placeholder text,
        /// which is neither blank nor different from the placeholder, so nothing more happens.
        /// </summary>
        private static void OnTextChanged(object? sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (!textBox.IsFocused) // Проверяем, что текст изменится именно программно, а не пользователем напрямую
            {
                if (string.IsNullOrEmpty(textBox.Text) || string.IsNullOrWhiteSpace(textBox.Text))
                {
                    textBox.Text = GetPlaceholder(textBox);
                    textBox.Foreground = new SolidColorBrush(Colors.Gray);
                }
                else if (textBox.Text != GetPlaceholder(textBox)
                    && textBox.Foreground is SolidColorBrush brush && brush.Color == Colors.Gray)
                {
                    // The color is compared rather than the brush instance, because each
                    // placeholder assignment creates a new gray brush.
                    textBox.Foreground = ThemeManager.Instance.GetBrush("FOREGROUND");
                }
            }
        }

        private static void OnLostFocus(object? sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (string.IsNullOrEmpty(textBox.Text) || string.IsNullOrWhiteSpace(textBox.Text))
            {
                textBox.Text = GetPlaceholder(textBox);
                textBox.Foreground = new SolidColorBrush(Colors.Gray);
            }
        }

        private static void OnGotFocus(object? sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            var placeholder = TextBoxExtensions.GetPlaceholder(textBox);

            // Read-only boxes keep the hint. Any text equal to the placeholder is treated as the
            // hint and cleared.
            if (textBox.Text == placeholder && !textBox.IsReadOnly)
            {
                textBox.Text = string.Empty;
                textBox.Foreground = ThemeManager.Instance.GetBrush("FOREGROUND");
            }
        }
    }
}
