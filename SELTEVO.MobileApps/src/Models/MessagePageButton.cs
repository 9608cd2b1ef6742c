/*
 * Pairs a button caption with the command it runs on a message page. The static factories build
 * the standard cancel, close, OK, no and yes buttons, each of which awaits
 * Navigator.PopModalAsync(true). The OK and Yes variants then await a callback, so the callback
 * runs only after that pop has finished.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SELTEVO.MobileApps.Models
{
    public class MessagePageButton
    {
        public string Title { get; private set; }
        public ICommand Command { get; private set; }
        public MessagePageButton(string title, ICommand command)
        {
            Title = title;
            Command = command;
        }
        /// <summary>
        /// Wraps the delegate in an async Command. A null onClick gives a button whose command does
        /// nothing.
        /// </summary>
        public MessagePageButton(string title, Func<Task> onClick)
            :this(title, new Command(async () => { if (onClick != null) await onClick(); })) { }
        public static MessagePageButton Cansel() =>
            new MessagePageButton("Отмена",
                                async () => await Navigator.PopModalAsync(true));
        public static MessagePageButton Close() =>
             new MessagePageButton("Закрыть",
                                async () => await Navigator.PopModalAsync(true));
        /// <summary>
        /// onClick is optional here and is checked for null before it is awaited.
        /// </summary>
        public static MessagePageButton Ok(Func<Task> onClick = null) =>
            new MessagePageButton("Ок",
                                async () =>
                                {
                                    await Navigator.PopModalAsync(true);
                                    if(onClick!=null)
                                        await onClick();
                                });
        public static MessagePageButton No() =>
            new MessagePageButton("Нет",
                                async () => await Navigator.PopModalAsync(true));
        /// <summary>
        /// onClick must be non-null, since it is awaited without a check, unlike in Ok.
        /// </summary>
        public static MessagePageButton Yes(Func<Task> onClick) =>
            new MessagePageButton("Да",
                                async () =>
                                {
                                    await Navigator.PopModalAsync(true);
                                    await onClick();
                                });
    }
}
