/*
 * Rich text box with a bindable Document dependency property that hides the base one. Each
 * non-null FlowDocument set on it is assigned to the displayed editor, and failures are logged
 * rather than thrown, with no copy fallback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Mcl.Core.Utils;

namespace ZalveLor.Controls.CustomTextBox
{
	public class LogRichTextBox : RichTextBox
	{
		public static readonly DependencyProperty DocumentContentProperty = DependencyProperty.Register("Document", typeof(FlowDocument),
			typeof(LogRichTextBox), new PropertyMetadata(null, OnDocumentChanged));

		public new FlowDocument Document
		{
			get { return (FlowDocument)GetValue(DocumentContentProperty); }
			set { SetValue(DocumentContentProperty, value); }
		}

		static private void OnDocumentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				// A null new value returns early, leaving the previous document displayed.
				if (e.NewValue is not FlowDocument flowDocument)
					return;

				((LogRichTextBox)d).SetBaseDocument(flowDocument);
			}
			catch (Exception ex)
			{
				Logger.Default.Error(ex, nameof(SetBaseDocument));
			}
		}

		private void SetBaseDocument(FlowDocument document)
		{
			try
			{
				base.Document = document;
			}
			catch (Exception ex)
			{
				Logger.Default.Error(ex, nameof(SetBaseDocument));
			}
		}
	}
}
