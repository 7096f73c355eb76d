/*
 * Loads a fixed catalogue of 28 numeric reason codes with Ukrainian labels into two places on the
 * form: the categoryCombo list, as AppSettings.UserSession objects built from each code and label,
 * and the codeMessages collection keyed by code. Both hold the same 28 codes with identical text,
 * but in a different order, so any code that is added, removed or relabelled must be changed in
 * both places to keep them in step.
 */
using System.Windows.Forms;

namespace VelnoVik
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Run this once before either collection is used. Nothing here clears categoryCombo or
        /// codeMessages first, so a second call would repeat every combo entry and add each code to
        /// codeMessages again.
        /// </summary>
        private void InitializeMessages()
        {
            // Unless the combo sorts itself, it shows entries in the order they are added here,
            // which is not numeric: 401 sits second and 99997 falls between 111 and 201. A new
            // entry should therefore go where it ought to appear in the list.
            categoryCombo.Items.Add(new AppSettings.UserSession(301, "Відмінено замовником"));
            categoryCombo.Items.Add(new AppSettings.UserSession(401, "Інший водій"));
            categoryCombo.Items.Add(new AppSettings.UserSession(302, "Замовлення пізнє"));
            categoryCombo.Items.Add(new AppSettings.UserSession(303, "Не вдалось з`єднатись"));
            categoryCombo.Items.Add(new AppSettings.UserSession(304, "Хибний виклик"));
            categoryCombo.Items.Add(new AppSettings.UserSession(325, "Не мають кошти"));
            categoryCombo.Items.Add(new AppSettings.UserSession(315, "Передзамовлення"));
            categoryCombo.Items.Add(new AppSettings.UserSession(101, "Неправильно прив'язали"));
            categoryCombo.Items.Add(new AppSettings.UserSession(102, "Проблема з мобільним"));
            categoryCombo.Items.Add(new AppSettings.UserSession(103, "Легше подзвонити"));
            categoryCombo.Items.Add(new AppSettings.UserSession(104, "Дешевше, ніж на кіоску"));
            categoryCombo.Items.Add(new AppSettings.UserSession(120, "Інше"));
            categoryCombo.Items.Add(new AppSettings.UserSession(111, "Безкоштовна доставка"));
            categoryCombo.Items.Add(new AppSettings.UserSession(99997, "Поганий досвід"));
            categoryCombo.Items.Add(new AppSettings.UserSession(201, "Відмовились чекати"));
            categoryCombo.Items.Add(new AppSettings.UserSession(202, "Довго чекали"));
            categoryCombo.Items.Add(new AppSettings.UserSession(203, "Поганий ресторан"));
            categoryCombo.Items.Add(new AppSettings.UserSession(204, "Поганий водій"));
            categoryCombo.Items.Add(new AppSettings.UserSession(220, "Дорогий ресторан"));
            categoryCombo.Items.Add(new AppSettings.UserSession(328, "Повторна реєстрація"));
            categoryCombo.Items.Add(new AppSettings.UserSession(99999, "Ін."));
            categoryCombo.Items.Add(new AppSettings.UserSession(99998, "Повторний виклик"));
            categoryCombo.Items.Add(new AppSettings.UserSession(406, "Інший ресторан"));
            categoryCombo.Items.Add(new AppSettings.UserSession(605, "Тестування"));
            categoryCombo.Items.Add(new AppSettings.UserSession(403, "Незручно"));
            categoryCombo.Items.Add(new AppSettings.UserSession(606, "Помилка при розробці"));
            categoryCombo.Items.Add(new AppSettings.UserSession(8092, "Прибудова"));
            categoryCombo.Items.Add(new AppSettings.UserSession(99996, "Немає вибіру"));

            // Each code is added exactly once, so a lookup by code resolves to one label. For
            // example, 204 maps to the same text the combo shows for 204.
            codeMessages.Add(301, "Відмінено замовником");
            codeMessages.Add(302, "Замовлення пізнє");
            codeMessages.Add(303, "Не вдалось з`єднатись");
            codeMessages.Add(304, "Хибний виклик");
            codeMessages.Add(325, "Не мають кошти");
            codeMessages.Add(328, "Повторна реєстрація");
            codeMessages.Add(315, "Передзамовлення");
            codeMessages.Add(101, "Неправильно прив'язали");
            codeMessages.Add(102, "Проблема з мобільним");
            codeMessages.Add(103, "Легше подзвонити");
            codeMessages.Add(104, "Дешевше, ніж на кіоску");
            codeMessages.Add(120, "Інше");
            codeMessages.Add(111, "Безкоштовна доставка");
            codeMessages.Add(201, "Відмовились чекати");
            codeMessages.Add(202, "Довго чекали");
            codeMessages.Add(203, "Поганий ресторан");
            codeMessages.Add(204, "Поганий водій");
            codeMessages.Add(220, "Дорогий ресторан");
            codeMessages.Add(401, "Інший водій");
            codeMessages.Add(406, "Інший ресторан");
            codeMessages.Add(605, "Тестування");
            codeMessages.Add(403, "Незручно");
            codeMessages.Add(606, "Помилка при розробці");
            codeMessages.Add(99999, "Ін.");
            codeMessages.Add(99998, "Повторний виклик");
            codeMessages.Add(99997, "Поганий досвід");
            codeMessages.Add(8092, "Прибудова");
            // Both lists end on 99996, even though the entries before it are ordered differently
            // in each.
            codeMessages.Add(99996, "Немає вибіру");
        }
    }
}
