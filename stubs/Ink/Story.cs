// Stand-in for Ink.Runtime (inkle's C# ink runtime, not served by any registry here): a thin face over the npm
// package inkjs 2.4.0, the same runtime in JavaScript, whose dist/ink.js (embedded in the build) runs in Jint.
using System;
using System.Collections.Generic;
using System.IO;
using Jint;
using Jint.Native;

namespace Ink.Runtime
{
    public enum ErrorType
    {
        Author,
        Warning,
        Error
    }

    public delegate void ErrorHandler(string message, ErrorType type);

    public delegate void VariableObserver(string variableName, object newValue);

    // A path in a story, such as a knot's name; set as a variable's value it becomes a divert target.
    public class Path
    {
        internal readonly string ComponentsString;

        public Path(string componentsString)
        {
            ComponentsString = componentsString;
        }
    }

    public class Choice
    {
        public int index;
        public string text;
    }

    public class Story
    {
        private static Engine _Js;
        private readonly JsValue _Story;

        public Story(string jsonString)
        {
            if (_Js == null)
            {
                _Js = new Engine();
                using (var reader = new StreamReader(typeof(Story).Assembly.GetManifestResourceStream("ink.js")))
                    _Js.Execute(reader.ReadToEnd());
            }
            _Story = _Js.Construct(_Js.GetValue("inkjs").Get("Story"), jsonString);
            _Story.AsObject().Set("onError", JsValue.FromObject(_Js, new Action<string, int>((message, type) => onError?.Invoke(message, (ErrorType)type))));
            variablesState = new VariablesState(this);
        }

        public event ErrorHandler onError;

        public VariablesState variablesState { get; }
        public bool canContinue => _Story.Get("canContinue").AsBoolean();
        public List<string> currentTags => Items(_Story.Get("currentTags"), tag => tag.AsString());
        public List<Choice> currentChoices => Items(_Story.Get("currentChoices"), c => new Choice { index = (int)c.Get("index").AsNumber(), text = c.Get("text").AsString() });

        public string Continue() => Call(_Story, "Continue").AsString();

        public void ChooseChoiceIndex(int choiceIdx) => Call(_Story, "ChooseChoiceIndex", choiceIdx);

        public void ObserveVariable(string variableName, VariableObserver observer) =>
            Call(_Story, "ObserveVariable", variableName, new Action<string, JsValue>((name, value) => observer(name, ToClr(value))));

        internal JsValue Call(JsValue target, string method, params object[] arguments) => _Js.Invoke(target.Get(method), target, arguments);

        internal object ToJs(object value) => value is Path path
            ? _Js.Construct(_Story.Get("mainContentContainer").Get("path").Get("constructor"), path.ComponentsString)
            : value;

        internal JsValue State => _Story.Get("variablesState");

        // As the C# runtime hands them on: an ink boolean as 1 or 0, a whole number as int.
        private static object ToClr(JsValue value)
        {
            if (value.IsBoolean())
                return value.AsBoolean() ? 1 : 0;
            if (value.IsNumber())
                return value.AsNumber() % 1 == 0 ? (int)value.AsNumber() : (object)(float)value.AsNumber();
            return value.IsString() ? value.AsString() : value.ToString();
        }

        private static List<T> Items<T>(JsValue array, Func<JsValue, T> item)
        {
            var items = new List<T>();
            for (int i = 0; i < (int)array.Get("length").AsNumber(); i++)
                items.Add(item(array.Get(i.ToString())));
            return items;
        }
    }

    public class VariablesState
    {
        private readonly Story _Story;

        internal VariablesState(Story story)
        {
            _Story = story;
        }

        public object this[string variableName]
        {
            set => _Story.Call(_Story.State, "$", variableName, _Story.ToJs(value));
        }
    }
}

namespace Ink.Parsed
{
    // Only here so that the namespace that LevelManager imports exists; nothing in the scripts uses its types.
    internal static class Namespace
    {
    }
}
