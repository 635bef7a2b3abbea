// Stand-in of Silverlight for Windows Phone: the dependency property system (System.Windows).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }
        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    /// <summary>A property known by name on its owner type; its value lives in the DependencyObject.</summary>
    public class DependencyProperty
    {
        internal static readonly List<DependencyProperty> Registered = new List<DependencyProperty>();

        public string Name { get; private set; }
        public Type PropertyType { get; private set; }
        public Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var dp = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = typeMetadata };
            lock (Registered)
            {
                Registered.Add(dp);
            }
            return dp;
        }


        internal object DefaultValue
        {
            get
            {
                if (Metadata != null && Metadata.DefaultValue != null)
                    return Metadata.DefaultValue;
                return PropertyType.IsValueType ? Activator.CreateInstance(PropertyType) : null;
            }
        }
    }

    /// <summary>Holds property values by name and tells who listens (bindings) when one changes.</summary>
    public partial class DependencyObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        internal event Action<DependencyObject, string> PropertyValueChanged;

        public Dispatcher Dispatcher
        {
            // Every object here answers with the one shared Main dispatcher, whereas Silverlight
            // gives the dispatcher of the thread that created the object.
            get { return Dispatcher.Main; }
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            // Values are keyed by the property's Name alone, unlike Silverlight, which keys them
            // by the DependencyProperty itself. So two properties with the same name share one
            // slot, and so does a CLR property of that name stored through Get and Set.
            return values.TryGetValue(dp.Name, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp.Name] = value;
            if (!Equals(old, value))
            {
                if (dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                    dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, value));
                OnValueChanged(dp.Name);
            }
        }

        /// <summary>Reads a stand-in control's property kept by name.</summary>
        protected internal T Get<T>(T defaultValue = default(T), [CallerMemberName] string name = null)
        {
            object value;
            return values.TryGetValue(name, out value) ? (T)value : defaultValue;
        }

        /// <summary>Sets a stand-in control's property kept by name; returns true when it changed.</summary>
        protected internal bool Set<T>(T value, [CallerMemberName] string name = null)
        {
            object old;
            bool had = values.TryGetValue(name, out old);
            values[name] = value;
            if (had && Equals(old, value))
                return false;
            OnValueChanged(name);
            return true;
        }

        internal void OnValueChanged(string name)
        {
            var handler = PropertyValueChanged;
            if (handler != null)
                handler(this, name);
        }
    }
}
