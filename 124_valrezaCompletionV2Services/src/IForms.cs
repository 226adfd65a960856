/*
 * Contracts for forms that receive OCR text picked from a page region, and for disposable
 * value-list forms built on them.
 */
using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.Services
{
    public interface IOcrSelectForm
    {
        void SetText(string text, System.Drawing.Rectangle region, int page);
    }

    public interface IValueListForm : IOcrSelectForm, IForm, System.IDisposable
    {
        void Initialize(Field field, IValueRow valueRow);
        /// <summary>
        /// Same setup as the overload above, plus a title for the value list.
        /// </summary>
        void Initialize(Field field, IValueRow valueRow, string valueListTitle);
    }
}
