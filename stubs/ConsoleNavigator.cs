// Stand-in for the host application's windows (INavigator): a window is a view model printed to
// the console. It keeps the open view models in the order they were shown, raises WindowShown
// while NavigateTo runs and forgets a view model on CloseByInstance (one that is not open is
// ignored). Describe, CommandNames, FindCommand and SetProperty read and drive a view model the way
// a window's bindings would: through its own properties and those of its visible panes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;
using Common.Services;

namespace Stubs
{
    public class ConsoleNavigator : INavigator
    {
        private readonly List<object> _open = new List<object>();

        public event Action<object> WindowShown;

        public IReadOnlyList<object> OpenViewModels => _open;

        /// <summary>
        /// The window shown last that is still open, or null.
        /// </summary>
        public object Current => _open.LastOrDefault();

        public void NavigateTo(object viewModel)
        {
            _open.Add(viewModel);
            Console.WriteLine("window opens: " + viewModel.GetType().Name);
            Console.Write(Describe(viewModel));
            WindowShown?.Invoke(viewModel);
        }

        public void CloseByInstance(object viewModel)
        {
            if (_open.Remove(viewModel))
            {
                Console.WriteLine("window closes: " + viewModel.GetType().Name);
            }
        }

        /// <summary>
        /// The texts, lists and offers of a view model and of its visible panes and text providers,
        /// one per line.
        /// </summary>
        public static string Describe(object viewModel)
        {
            var text = new StringBuilder();
            Describe(viewModel, "  ", text);
            return text.ToString();
        }

        public static IEnumerable<string> CommandNames(object viewModel)
        {
            return Screens(viewModel)
                .SelectMany(screen => Properties(screen)
                    .Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType) && Read(screen, p) != null)
                    .Select(p => p.Name))
                .Distinct();
        }

        /// <summary>
        /// The named command of the view model or, failing that, of its visible panes; null if none.
        /// </summary>
        public static ICommand FindCommand(object viewModel, string name)
        {
            return Screens(viewModel)
                .Select(screen => screen.GetType().GetProperty(name)?.GetValue(screen) as ICommand)
                .FirstOrDefault(command => command != null);
        }

        /// <summary>
        /// Sets the named property of the view model or of its visible panes from text, as a text
        /// box or check box would. Returns false if no such settable property is there.
        /// </summary>
        public static bool SetProperty(object viewModel, string name, string value)
        {
            foreach (var screen in Screens(viewModel))
            {
                var property = screen.GetType().GetProperty(name);
                if (property != null && property.CanWrite)
                {
                    var type = property.PropertyType;
                    property.SetValue(screen, type.IsEnum ? Enum.Parse(type, value, true) : Convert.ChangeType(value, type));
                    return true;
                }
            }

            return false;
        }

        private static IEnumerable<object> Screens(object viewModel)
        {
            yield return viewModel;
            foreach (var property in Properties(viewModel))
            {
                var value = Read(viewModel, property);
                if (value is INotifyPropertyChanged && IsVisible(value))
                {
                    yield return value;
                }
            }
        }

        private static void Describe(object viewModel, string indent, StringBuilder text)
        {
            foreach (var property in Properties(viewModel))
            {
                var value = Read(viewModel, property);
                if (value == null || value is bool || value is ICommand)
                {
                    continue;
                }

                if (IsScalar(value))
                {
                    text.AppendLine(indent + property.Name + ": " + value);
                }
                else if (value is IEnumerable<string> strings)
                {
                    text.AppendLine(indent + property.Name + ": " + string.Join(" | ", strings));
                }
                else if (value is IEnumerable items)
                {
                    foreach (var item in items)
                    {
                        text.AppendLine(indent + property.Name + ": " + DescribeItem(item));
                    }
                }
                else if (indent.Length < 6 && ((value is INotifyPropertyChanged && IsVisible(value)) || value.GetType().Name.EndsWith("TextProvider")))
                {
                    text.AppendLine(indent + property.Name + ":");
                    Describe(value, indent + "  ", text);
                }
            }
        }

        private static string DescribeItem(object item)
        {
            return string.Join(", ", Properties(item)
                .Select(p => new { p.Name, Value = Read(item, p) })
                .Where(p => p.Value != null && IsScalar(p.Value))
                .Select(p => p.Name + "=" + p.Value));
        }

        private static bool IsScalar(object value)
        {
            return value is string || value.GetType().IsEnum || value.GetType().IsPrimitive || value is TimeSpan;
        }

        private static bool IsVisible(object viewModel)
        {
            return viewModel.GetType().GetProperty("IsVisible")?.GetValue(viewModel) as bool? == true;
        }

        private static IEnumerable<PropertyInfo> Properties(object instance)
        {
            return instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }

        /// <summary>
        /// A property whose getter throws (e.g. one a screen does not support) reads as null.
        /// </summary>
        private static object Read(object instance, PropertyInfo property)
        {
            try
            {
                return property.GetValue(instance);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }
    }
}
