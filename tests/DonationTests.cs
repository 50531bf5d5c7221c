using System.Collections.Generic;
using App.Controllers;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

// Donations through the promo's buttons, the shop and the billing stand-in.
public class DonationTests : RoundTest
{
    const string TierKey = "R1_PAYMENT_TIER";

    static PaymentsController Payments { get { return Accessor.Controller.PaymentsController; } }

    static bool Interactable(string path)
    {
        return GameObject.Find(path).GetComponent<Selectable>().IsInteractable();
    }

    [Fact]
    public void OnlyAPaidAnswerRaisesAndStoresTheTierWhichNeverFalls()
    {
        StartGame(1);
        Click("StartMenuUI/DonateButtonFolder/DonateButton");

        // No paid answer has been set yet, so this purchase fails. The tier stays -1, nothing is
        // stored, and both buttons stay usable.
        Click("DonateScreen/Donate2ButtonFolder/DonateButton");
        Assert.Equal(-1, Payments.Tier);
        Assert.False(PlayerPrefs.HasKey(TierKey));
        Assert.True(Interactable("DonateScreen/Donate2ButtonFolder/DonateButton"));
        Assert.True(Interactable("DonateScreen/PlayAgainButtonFolder/PlayAgainButton"));

        BillingService.AnswerPaidInTests(true);
        // Donate3 gives tier 2, going by the analytics values below: Donate1 to Donate3 carry 0 to
        // 2.
        Click("DonateScreen/Donate3ButtonFolder/DonateButton");
        Assert.True(Payments.IsPremium);
        Assert.Equal(2, PlayerPrefs.GetInt(TierKey));
        // A later, lower purchase of tier 0 succeeds but leaves the tier and the stored value at
        // 2.
        Click("DonateScreen/Donate1ButtonFolder/DonateButton");
        Assert.Equal(2, Payments.Tier);
        Assert.Equal(2, PlayerPrefs.GetInt(TierKey));
        // Each attempt logs Start, then Fail or Done, with its value: 1 for the unpaid Donate2, 2
        // for Donate3 and 0 for Donate1.
        Assert.Equal(new[] { "Start value=1", "Fail value=1", "Start value=2", "Done value=2", "Start value=0", "Done value=0" },
            Lines(@"Analytics: Payment:(\w+ value=\d+)"));

        // Back in the menu the donor is thanked.
        Click("DonateScreen/PlayAgainButtonFolder/PlayAgainButton");
        Assert.NotNull(GameObject.Find("StartMenuUI/ThankYouText"));
    }

    [Fact]
    public void StoredTierIsReadAtStartAndAppliesItsTextureAndDialogOverride()
    {
        var textures = new[] { new Texture2D(1, 1), new Texture2D(1, 1) };
        Renderer shell = null;
        StartGame(1, () =>
        {
            // Stored by an earlier run, before the game reads it.
            PlayerPrefs.SetInt(TierKey, 3);
            shell = World.Add<MeshRenderer>("Shell");
            shell.sharedMaterial = new Material(Shader.Find("Diffuse"));
            var payments = GameObject.FindWithTag("System").AddComponent<PaymentsController>();
            payments.Object = shell;
            payments.TexturePerTier = textures;
            payments.DialogOverrides = new List<PaymentsController.DialogOverride>
            {
                new PaymentsController.DialogOverride { OriginalID = "Promo1", ActuallID = "PromoThanks" }
            };
        });

        Assert.True(Payments.IsPremium);
        // With a stored tier of 3 and only two textures, the test expects the second, last texture
        // on the shell's own material instance.
        Assert.Same(textures[1], shell.material.mainTexture);
        Assert.NotNull(GameObject.Find("StartMenuUI/ThankYouText"));
        Click("StartMenuUI/DonateButtonFolder/DonateButton");
        Run(6);
        // Six seconds let the promo play two lines, and the override replaces the first one's id
        // with PromoThanks.
        Assert.Equal(new[] { "PromoThanks", "Promo2" }, Lines(@"playing dialog '(\w+)'"));
    }
}
