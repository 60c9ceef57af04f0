/*
 * Sends plain e-mail through one shared SmtpClient, built from SystemOptions the first time
 * Instance is read, so later changes to the host, port or credentials do not reach it. SendEmail
 * waits on a single-slot semaphore before sending, so concurrent callers queue and only one send
 * runs on the client at a time.
 */
using System.Net;
using System.Net.Mail;

namespace Quasania.Core.Controllers;

public class EmailService
{
    public static EmailService Instance
    {
        get => instance ?? (instance = new EmailService());
    }
    
    private static EmailService instance;
    
    private SmtpClient smtpClient;
    private readonly SemaphoreSlim semaphore;
    
    protected EmailService()
    {
        semaphore = new SemaphoreSlim(1, 1);
        
        var host = SystemOptions.Instance.EmailHost;
        var port = SystemOptions.Instance.EmailPort;
        var username = SystemOptions.Instance.EmailUsername;
        var password = SystemOptions.Instance.EmailPassword;

        // EnableSsl makes the client upgrade the connection with STARTTLS, and TargetName sets the
        // service name used for authentication.
        smtpClient = new SmtpClient
        {
            UseDefaultCredentials = false,
            Host = host,
            Port = port,
            Credentials = new NetworkCredential(username, password),
            EnableSsl = true,
            TargetName = "STARTTLS/" + host
        };
    }

    /// <summary>
    /// Отправка сообщений по e-mail.
    /// </summary>
    /// <param name="toAddress">Адрес для отправки.</param>
    /// <param name="subject">Тема.</param>
    /// <param name="body">Текст.</param>
    public async Task SendEmail(string toAddress, string subject, string body)
    {
        await semaphore.WaitAsync();

        try
        {
            var message = new MailMessage(SystemOptions.Instance.EmailUsername, toAddress, subject, body);
            
            await smtpClient.SendMailAsync(message);
        }
        finally
        {
            // Released in finally, so a failed send still lets the next waiting caller go ahead.
            semaphore.Release();
        }
    }
}
