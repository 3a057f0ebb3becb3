/*
 * An exception that carries a list of error objects. Its message is built from that list by
 * CStatic.getStrErrs, optionally after a caller message and a new line. Each constructor that
 * takes the list also moves keyboard focus to the control attached to the first error, selecting
 * all its text if it is a TextBox. Creating the exception therefore points the user at the field
 * that failed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using VALSAVIK.CFiles;
using System.Windows;

namespace VALSAVIK
{
    public class CException : Exception
    {
        private List<object> errs;

        public CException(List<object> errs) : base(CStatic.getStrErrs(errs))
        {
            this.errs = errs;
            focusControl();
        }

        /// <summary>
        /// Only the first error is inspected. An error of any other type leaves uiControl null, and
        /// nothing is focused.
        /// </summary>
        private void focusControl()
        {
            try
            {
                if (errs != null && errs.Count > 0)
                {
                    object err = errs[0];
                    UIElement uiControl = null;
                    if (err is CErrorBoolConvers)
                    {
                        uiControl = ((CErrorBoolConvers)err).uiControl;
                    }
                    if (err is CErrorNumberConvers)
                    {
                        uiControl = ((CErrorNumberConvers)err).uiControl;
                    }
                    if (err is CErrorStringConvers)
                    {
                        uiControl = ((CErrorStringConvers)err).uiControl;
                    }
                    if (uiControl != null)
                    {
                        if (uiControl is System.Windows.Controls.TextBox)
                        {
                            ((System.Windows.Controls.TextBox)uiControl).SelectAll();
                        }
                        uiControl.Focus();
                    }
                }
            }
            catch (Exception) { }
        }

        public CException(List<object> errs, string message) : base(message + CStatic.strNewLine + CStatic.getStrErrs(errs))
        {
            this.errs = errs;
            focusControl();
        }
        public CException(List<object> errs, string message, Exception innerException) : base(message + CStatic.strNewLine + CStatic.getStrErrs(errs), innerException)
        {
            this.errs = errs;
            focusControl();
        }
        /// <summary>
        /// Errs stays null after deserialization, and no focusing happens.
        /// </summary>
        protected CException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public List<object> Errs
        {
            get
            {
                return this.errs;
            }
        }
    }
}
