/*
 * Rich text box whose Document can be data-bound: a dependency property hides the base Document,
 * and each new FlowDocument is pushed into the displayed editor. It is assigned directly, or, if
 * that throws, its content is copied in, and any error is logged rather than rethrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Mcl.Core.Utils;

namespace ZalveLor.Controls.CustomTextBox
{
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register("Document", typeof(FlowDocument),
            typeof(BindableRichTextBox), new PropertyMetadata(null, OnDocumentChanged));

        public new FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        private static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            try
            {
                var rtb = (BindableRichTextBox)obj;
                // A null new value is ignored, so the editor keeps showing its previous document.
                if (args.NewValue is FlowDocument doc)
	                rtb?.SetBaseDocument(doc);
            }
            catch (Exception e)
            {
                Logger.Default.Error(e, nameof(OnDocumentChanged));
            }
		}

		private void CopyBaseDocument(FlowDocument doc)
		{
            try
            {
                if (base.Document == null)
					base.Document = new FlowDocument();

				var textRange = new TextRange(doc.ContentStart, doc.ContentEnd);
				using (var stream = new System.IO.MemoryStream())
				{
					// Serialises the whole source range as a XAML package and rewinds the stream
					// so Load reads from the start and replaces the editor's content.
					textRange.Save(stream, DataFormats.XamlPackage, true);
					stream.Position = 0;
					var docTextRange = new TextRange(base.Document.ContentStart, base.Document.ContentEnd);
					docTextRange.Load(stream, DataFormats.XamlPackage);
				}
			}
            catch (Exception e)
            {
                Logger.Default.Error(e, nameof(CopyBaseDocument));
			}
		}

		private void SetBaseDocument(FlowDocument doc)
		{
			try
			{
				base.Document = doc;
			}
			catch (Exception)
			{
				// After this fallback, the bound Document and the displayed base document are
				// different objects holding the same content.
				CopyBaseDocument(doc);
			}
		}
	}
}
