/*
 * Drives the deactivation wizard and its pages against the shared Store: listing serial numbers,
 * failure, cancellation, a second running instance and the success text. Each test starts from an
 * empty store, and scripted steps press buttons by their text as forms appear. Later tests build
 * single pages on their own WizardParameters. They reach the worker page's private OnDoWork by
 * reflection, to run it after its form is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

public class DeactivationTests
{
    private const string WidgetSerial = "AB-1-2-12345-AF01";
    private const string GadgetSerial = "QX-7-K-40213-5C48";

    public DeactivationTests()
    {
        Store.Reset();
    }

    private static void AddTwoSerials()
    {
        // One serial is stored under two versions of one product, plus a second serial. The first
        // list then has two entries, and selecting the first serial shows two products.
        Store.AddSerial("Widget Studio", "2.0", WidgetSerial);
        Store.AddSerial("Widget Studio", "2.1", WidgetSerial);
        Store.AddSerial("Gadget Forge", "5.3", GadgetSerial);
    }

    /// <summary>
    /// The serial numbers' list, then the products' list.
    /// </summary>
    private static ListBox[] Lists(Form wizard)
    {
        DeactivationPageIntro intro = Ui.Find<DeactivationPageIntro>(wizard);
        // OrderBy on a bool puts false first, so the list named m_lbProd sorts last: index 0 is
        // the serial list and index 1 the product list.
        return Ui.All(intro).OfType<ListBox>().OrderBy(l => l.Name == "m_lbProd").ToArray();
    }

    private static string[] Items(ListBox list)
    {
        return list.Items.Cast<object>().Select(i => i.ToString()).ToArray();
    }

    [Fact]
    public void FirstPageListsTheStoredSerialNumbers()
    {
        Ui.Run(() =>
        {
            AddTwoSerials();
            using (DeactivationDialog wizard = new DeactivationDialog(new Licence(), null))
            {
                wizard.Show();
                ListBox[] lists = Lists(wizard);
                // Sorted on both sides, so the list's own order doesn't matter.
                Assert.Equal(new[] { WidgetSerial, GadgetSerial }, Items(lists[0]).OrderBy(s => s));
                // Next stays disabled until a serial number is selected.
                Assert.False(Ui.Button(wizard, "Next >").Enabled);

                lists[0].SelectedItem = lists[0].Items.Cast<object>().Single(i => i.ToString() == WidgetSerial);
                Assert.Equal(new[] { "widget studio 2.0", "widget studio 2.1" }, Items(lists[1]).Select(s => s.ToLower()).OrderBy(s => s));
                Assert.True(Ui.Button(wizard, "Next >").Enabled);
                wizard.Close();
            }

            Store.Reset();
            Store.AddSerial("Gadget Forge", "5.3", GadgetSerial);
            using (DeactivationDialog wizard = new DeactivationDialog(new Licence(), null))
            {
                wizard.Show();
                // A lone serial number is selected at once, which enables Next.
                Assert.Equal(GadgetSerial, Lists(wizard)[0].SelectedItem.ToString());
                Assert.True(Ui.Button(wizard, "Next >").Enabled);
                wizard.Close();
            }

            Store.Reset();
            using (DeactivationDialog wizard = new DeactivationDialog(new Licence(), null))
            {
                wizard.Show();
                // With an empty store there is nothing to pick, so Next stays off.
                Assert.Empty(Lists(wizard)[0].Items);
                Assert.False(Ui.Button(wizard, "Next >").Enabled);
                wizard.Close();
            }
        });
    }

    [Fact]
    public void NextEndsInTheFailureDialogAndCloseReturnsToTheFirstPage()
    {
        AddTwoSerials();
        string message = null;
        Ui.Run(() => Ui.Script(() => new Licence().Deactivate(null),
            () =>
            {
                DeactivationDialog wizard = Ui.Form<DeactivationDialog>();
                if (wizard == null) return false;
                ListBox serials = Lists(wizard)[0];
                serials.SelectedItem = serials.Items.Cast<object>().Single(i => i.ToString() == GadgetSerial);
                return Ui.Click(wizard, "Next >");
            },
            () => Ui.Find<DeactivatingPage>(Ui.Form<DeactivationDialog>()) != null,
            () =>
            {
                DialogForm failure = Ui.Form<DialogForm>();
                if (failure == null) return false;
                message = Ui.Message(failure);
                return Ui.Click(failure, "Close");
            },
            () =>
            {
                DeactivationDialog wizard = Ui.Form<DeactivationDialog>();
                if (Ui.Form<DialogForm>() != null || Ui.Find<DeactivationPageIntro>(wizard) == null) return false;
                // After Close the serial is still offered, since its deactivation failed.
                Assert.Contains(GadgetSerial, Items(Lists(wizard)[0]));
                return Ui.Click(wizard, "Cancel");
            }));
        Assert.StartsWith("An unexpected error occurred", message);
        // The failed deactivation leaves the product's store entry in place, keyed by lower-case
        // name and version.
        Assert.NotNull(Store.Open("gadget forge\\5.3"));
    }

    [Fact]
    public void CancelClosesTheWizardAndFreesTheInstanceMutex()
    {
        Ui.Run(() =>
        {
            Licence licence = new Licence();
            Ui.Script(() => licence.Deactivate(null), () => Ui.Click(Ui.Form<DeactivationDialog>(), "Cancel"));
            Assert.False(licence.IsCancelled());
            LicensingWizardBase.WizardParameters other = new LicensingWizardBase.WizardParameters(licence, "", false);
            // A new WizardParameters for the same licence can take the instance mutex only if the
            // closed wizard released it.
            Assert.True(other.TryAcquireMutex());
            other.ReleaseInstanceMutex();
        });
    }

    [Fact]
    public void AnotherInstanceDialogClosesOrRetries()
    {
        Ui.Run(() =>
        {
            // Created already owned by this thread, so the wizard built next sees another instance
            // running and shows a dialog.
            Mutex held = new Mutex(true, "UkdfTVVURVhfQUNUX0RFQUNU");
            DeactivationDialog aborted = null;
            Ui.Script(() => aborted = new DeactivationDialog(new Licence(), null),
                () => Ui.Click(Ui.Form<DialogForm>(), "Close"));
            // Close on that dialog leaves the wizard with DialogResult.Abort, and ShowWizard then
            // does not show it.
            Assert.Equal(DialogResult.Abort, aborted.DialogResult);
            aborted.ShowWizard();
            Assert.False(aborted.Visible);

            DeactivationDialog retried = null;
            Ui.Script(() => retried = new DeactivationDialog(new Licence(), null),
                () =>
                {
                    DialogForm dialog = Ui.Form<DialogForm>();
                    if (dialog == null) return false;
                    Assert.Contains("Another activation or deactivation is running", Ui.Message(dialog));
                    // Released on the thread that owns it, as a Mutex requires, before Retry is
                    // pressed, so the retry can take the mutex.
                    held.ReleaseMutex();
                    held.Close();
                    return Ui.Click(dialog, "Retry");
                });
            // A successful retry gives DialogResult.Ignore and keeps the mutex. It is released
            // here so later tests can take it.
            Assert.Equal(DialogResult.Ignore, retried.DialogResult);
            Assert.NotNull(retried.GetParams().InstanceMutex);
            retried.GetParams().ReleaseInstanceMutex();
        });
    }

    /// <summary>
    /// One product gives the singular wording, two give the plural.
    /// </summary>
    [Theory]
    [InlineData(1, "The following product of serial number " + WidgetSerial + " was deactivated")]
    [InlineData(2, "The following products of serial number " + WidgetSerial + " were deactivated")]
    public void SuccessPageNamesTheDeactivatedSerialNumber(int productCount, string expected)
    {
        Ui.Run(() =>
        {
            List<Licence.LicenceFeature> products = new List<Licence.LicenceFeature>();
            for (int i = 0; i < productCount; i++)
            {
                Licence.LicenceFeature product = new Licence.LicenceFeature();
                product.SetName("Widget Studio " + i);
                products.Add(product);
            }
            LicensingWizardBase.WizardParameters parameters = new LicensingWizardBase.WizardParameters(new Licence(), "ZalriLio", false);
            parameters.Substitutions = new TextSubstitutor(new Dictionary<string, object>());
            // The page's handler fills SerialProducts on the event args, and the page takes the
            // serial number and the product list from there.
            DeactivationPage page = new DeactivationPage(parameters, (s, e) => e.SerialProducts = new Dictionary<string, IList<Licence.LicenceFeature>> { { WidgetSerial, products } }, null);
            page.Visible = true;
            Assert.Equal("Deactivation complete", page.GetHeaderLabel().Text);
            // The products' text starts with the sentence for productCount, and the list holds one
            // item per product.
            Assert.StartsWith(expected, page.GetProductsText().Text);
            Assert.Equal(productCount, page.GetProductList().Items.Count);
        });
    }

    /// <summary>
    /// The deactivating page on its own form: work that failed runs again when the page is shown
    /// again, and work that ends after the form was disposed ends quietly, as it does or fails.
    /// </summary>
    [Fact]
    public void DeactivatingPageRunsAgainAfterAFailureAndOutlivesItsForm()
    {
        Ui.Run(() =>
        {
            // cancelled counts the runs whose completion event reports Cancelled.
            int runs = 0, cancelled = 0;
            LicensingWizardBase.WizardParameters parameters = new LicensingWizardBase.WizardParameters(new Licence(), "ZalriLio", false);
            parameters.Substitutions = new TextSubstitutor(new Dictionary<string, object>());
            // Every run throws, so each run should end as cancelled.
            parameters.UpdateCallback = (licence, context) => { runs++; throw new LicensingBaseException("refused"); };
            parameters.Owner = new Form();
            DeactivatingPage page = new DeactivatingPage(parameters, (s, e) => cancelled += e.Cancelled ? 1 : 0, null);
            parameters.Owner.Controls.Add(page);
            parameters.Owner.Show();
            page.Visible = true;
            // Pumps messages in steps of 20 ms for up to 10 seconds until done holds, then returns
            // done's final value. A timeout therefore fails the assert instead of hanging.
            bool Waited(Func<bool> done)
            {
                for (DateTime limit = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < limit; Thread.Sleep(20))
                    Application.DoEvents();
                return done();
            }
            Assert.True(Waited(() => cancelled == 1), "the first run");
            // Hiding and showing the page again starts a second run after the failure.
            page.Visible = false;
            page.Visible = true;
            Assert.True(Waited(() => runs == 2 && cancelled == 2), "the run after the failure");
            page.Visible = false;
            // From here on the owner is disposed, yet the work must still end without an
            // exception.
            parameters.Owner.Dispose();

            // One callback succeeds and the other throws, so both outcomes are run after disposal.
            foreach (LicenceUpdateCallback work in new LicenceUpdateCallback[] { (licence, context) => { }, parameters.UpdateCallback })
            {
                parameters.UpdateCallback = work;
                Exception error = null;
                Thread worker = new Thread(() =>
                {
                    // Invoke wraps any exception from OnDoWork in TargetInvocationException, which
                    // the catch records.
                    try { typeof(LicensingWorkerThreadPage).GetMethod("OnDoWork", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, null); }
                    catch (Exception e) { error = e; }
                });
                worker.Start();
                worker.Join();
                Assert.Null(error);
            }
        });
    }

    /// <summary>
    /// The timer of the deactivating page's spinner: a shorter delay, set while it waits out a
    /// long one, takes effect at once.
    /// </summary>
    [Fact]
    public void SpinnerTimerTakesANewDelayAtOnce()
    {
        // SetDelay(30000) starts a long wait. SetDelay(50), called 100 ms in, must cut it short,
        // so a tick arrives well within the 5 second limit rather than after 30 seconds.
        using (ReliableTimer timer = new ReliableTimer())
        using (ManualResetEvent ticked = new ManualResetEvent(false))
        {
            timer.AddTickHandler((s, e) => ticked.Set());
            timer.SetDelay(30000);
            Thread.Sleep(100);
            timer.SetDelay(50);
            Assert.True(ticked.WaitOne(5000));
            timer.SetDelay(0);
        }
    }
}
