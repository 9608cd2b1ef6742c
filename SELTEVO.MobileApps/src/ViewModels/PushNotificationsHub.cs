/*
 * Receives push notification messages over a SignalR hub connection and stores each new one in the
 * local database. For each new message it also raises a device notification, and it confirms
 * delivery of every message back to the hub. Messages arrive in two ways: the server pushes them
 * to the "Receive" handler registered in the constructor, or GetMessages pulls them and then
 * disconnects. Both paths look a message up by Id, save and count only unknown ones, then invoke
 * "ConfirmingDelivery". The local IsConnected flag guards Connect and Disconnect, and the Closed
 * handler clears it.
 */
using SELTEVO.ApiClasses;
using SELTEVO.MobileApps.Models;
using SELTEVO.MobileApps.Services;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace SELTEVO.MobileApps.ViewModels
{
    public class PushNotificationsHub : IAsyncDisposable
    {
        private readonly INotificationManager notificationManager;
        private readonly Api api;
        private readonly HubConnection hubConnection;
        private readonly UserSettings userSettings;
        private readonly LocalDatabase db;

        private bool isBusy;
        private bool isConnected;

        public PushNotificationsHub(UserSettings userSettings, PushNotificationsHubFuctory hubFuctory, LocalDatabase db, INotificationManager notificationManager)
        {
            this.userSettings = userSettings;
            this.db = db;
            this.notificationManager = notificationManager;

            hubConnection = hubFuctory.Create();
            // Messages already stored under the same Id are neither saved nor announced again.
            hubConnection.On<PushNotificationMessage[]>("Receive", async (messages) =>
            {
                foreach (var message in messages)
                {
                    var actualMessage = await db.GetItemAsync(message.Id);

                    if (actualMessage is null)
                    {
                        // The counter is raised before the save, and its returned total is the
                        // number passed to SendNotification; if it stood at 2, this message is
                        // announced with 3.
                        var totalNewMessageCount = userSettings.AddNewMessageCount(this, 1);
                        await db.SaveItemAsync(message);
                        
                        if (notificationManager.HasPermission)
                        {
                            notificationManager.SendNotification(totalNewMessageCount, "Мой дом", message.Text, message.Action ?? "", message.OccId);
                        }
                    }

                    // Confirmation is sent for every message, duplicates included, so a batch of
                    // three known messages still sends three confirmations.
                    await hubConnection.InvokeAsync("ConfirmingDelivery", message.Id);
                }
            });
            // A connection that closes by itself is started again by the next Connect.
            hubConnection.Closed += (error) =>
            {
                IsConnected = false;
                return Task.CompletedTask;
            };
        }

        /// <summary>
        /// The setter writes only when the value changes and raises no property notification.
        /// </summary>
        public bool IsConnected
        {
            get => isConnected;
            set
            {
                if (isConnected != value)
                {
                    isConnected = value;
                }
            }
        }

        /// <summary>
        /// A failed StartAsync is swallowed and leaves IsConnected false, so the next call tries
        /// again.
        /// </summary>
        public async Task Connect()
        {
            if (IsConnected)
                return;

            try
            {
                await hubConnection.StartAsync();
                IsConnected = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing when already marked disconnected, for example after the Closed handler ran.
        /// </summary>
        public async Task Disconnect()
        {
            if (!IsConnected)
                return;

            await hubConnection.StopAsync();
            IsConnected = false;
        }

        /// <summary>
        /// Sets up the push service in this order: Initialize, then RegisterIOS, then linking the
        /// given nativeId as the external user id.
        /// </summary>
        public async Task InitNotification(string nativeId)
        {
            SharedPush.Initialize();
            SharedPush.RegisterIOS();
            await SharedPush.SetExternalUserId(nativeId);
        }

        /// <summary>
        /// Connect hides its failures, so the real hub state is checked before fetching; if it is
        /// not Connected, nothing is fetched. An exception inside the loop skips the remaining
        /// messages and the Disconnect call.
        /// </summary>
        public async Task GetMessages()
        {
            try
            {
                if (!IsConnected) await Connect();
                if (hubConnection.State == HubConnectionState.Connected)
                {
                    isBusy = true;
                    var result = await hubConnection.InvokeAsync<System.Collections.Generic.IEnumerable<PushNotificationMessage>>("GetMessages");

                    foreach (var message in result)
                    {
                        var actualMessage = await db.GetItemAsync(message.Id);

                        if (actualMessage is null)
                        {
                            var totalNewMessageCount = userSettings.AddNewMessageCount(this, 1);

                            await db.SaveItemAsync(message);
                            notificationManager.SendNotification(totalNewMessageCount, "Мой дом", message.Text, message.Action ?? "", message.OccId);
                        }

                        await hubConnection.InvokeAsync("ConfirmingDelivery", message.Id);
                    }

                    await Disconnect();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                isBusy = false;
            }
        }

        /// <summary>
        /// Stops the connection first, only if it is marked connected, then disposes it.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await Disconnect();
            await hubConnection.DisposeAsync();
        }
    }
}
