// Replacement for the framework's forms: a form base class and the stack of forms the game runs.
using System;
using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.form {
    public class Form {
        public int formId_;
        public string softLabelL_;
        public string softLabelR_;

        public Form(int id) {
            formId_ = id;
        }

        public virtual bool Init() {
            return true;
        }

        public virtual bool Update() {
            return true;
        }

        public void SetSoftLabel(string l, string r) {
            softLabelL_ = l;
            softLabelR_ = r;
            if (FormManager.GetInstance().GetCurrentForm() == this) {
                Canvas.GetInstance().SetSoftLabel(l, r);
            }
        }
    }

    public class FormManager {
        private static FormManager instance_;

        // Index 0 = bottom.
        public List<Form> forms_ = new List<Form>();
        private string lastPrinted_;

        public static FormManager GetInstance() {
            if (instance_ == null) {
                instance_ = new FormManager();
            }
            return instance_;
        }

        public static void Reset() {
            instance_ = new FormManager();
        }

        // A form pushed by f's Init ends above f.
        public bool Push(Form f) {
            int index = forms_.Count;
            f.Init();
            forms_.Insert(Math.Min(index, forms_.Count), f);
            Changed();
            return true;
        }

        public bool Pop() {
            if (forms_.Count == 0) {
                return false;
            }
            forms_.RemoveAt(forms_.Count - 1);
            Changed();
            return true;
        }

        public bool Remove(Form f) {
            if (!forms_.Remove(f)) {
                return false;
            }
            Changed();
            return true;
        }

        public bool ChangeCurrentForm(Form f) {
            forms_.Clear();
            return Push(f);
        }

        // Empties the stack: the game ends.
        public bool RemoveAllForms() {
            forms_.Clear();
            Changed();
            return true;
        }

        public Form GetCurrentForm() {
            return forms_.Count == 0 ? null : forms_[forms_.Count - 1];
        }

        public int Count() {
            return forms_.Count;
        }

        // The renderer stand-in: nothing to draw.
        public void DrawAllForms() {
        }

        public void Update() {
            Form top = GetCurrentForm();
            if (top == null) {
                return;
            }
            top.Update();
        }

        // Prints the stack when it looks different and puts the top form's soft labels on the canvas.
        private void Changed() {
            List<string> names = new List<string>();
            foreach (Form f in forms_) {
                names.Add(f.ToString());
            }
            string text = names.Count == 0 ? "(none)" : string.Join(" > ", names);
            if (text != lastPrinted_) {
                lastPrinted_ = text;
                Console.Out.WriteLine("[forms] " + text);
            }
            Form top = GetCurrentForm();
            if (top != null) {
                Canvas.GetInstance().SetSoftLabel(top.softLabelL_, top.softLabelR_);
            } else {
                Canvas.GetInstance().SetSoftLabel(null, null);
            }
        }
    }
}
