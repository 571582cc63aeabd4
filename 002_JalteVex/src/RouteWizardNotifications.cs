/*
 * Shows a short popup with one notification per route wizard error, drawn from a pool of six
 * created in Start. Each SpawnNotifications call resets the pool, fills entries from the error
 * list, and slides and fades the panel in. The panel fades out after about 2.8 s. The okay list is
 * accepted but not displayed.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class RouteWizardNotifications : MonoBehaviour
{
    [SerializeField]
    private RouteWizardNotifcation negativeNotifactionTemplate;
    private List<RouteWizardNotifcation> negativePool;

    [SerializeField]
    private CanvasGroup ownCanvasGroup;

    private void Start()
    {
        negativePool = new List<RouteWizardNotifcation>();
        negativeNotifactionTemplate.gameObject.SetActive(false);
        // Six pooled entries are made; more than six distinct errors in one call leave no free
        // entry, and First throws an InvalidOperationException.
        for (int queueIndex = 0; queueIndex < 6; queueIndex++)
        {
            RouteWizardNotifcation notification = Instantiate(negativeNotifactionTemplate);
            notification.transform.SetParent(negativeNotifactionTemplate.transform.parent, false);
            negativePool.Add(notification);
        }
        gameObject.SetActive(false);
    }

    public void SpawnNotifications(List<RouteWizard.ErrorType> errors, List<RouteWizard.OkayType> oks)
    {
        // Every pooled entry is freed first, so each call shows only the errors passed in.
        foreach(var n in negativePool)
        {
            n.Reset();
        }

        foreach (RouteWizard.ErrorType error in errors)
        {
            RouteWizardNotifcation notification = FindNegativeNotification(error);
            notification.Show(error);
        }

        gameObject.SetActive(true);

        ownCanvasGroup.DOKill();
        transform.DOKill();

        // The panel starts transparent and offset 400 units down, then rises to world Y 25 with an
        // OutBack overshoot while fading in over 0.15 s.
        ownCanvasGroup.alpha = 0;
        ownCanvasGroup.DOFade(1, .15f);

        transform.localPosition += new Vector3(0, -400, 0);
        transform.DOMoveY(25, .4f).SetEase(Ease.OutBack);
        // It fades out over 0.5 s after 2.8 s but stays active, invisible, until the next call.
        ownCanvasGroup.DOFade(0, .5f).SetDelay(2.8f);
    }

    private RouteWizardNotifcation FindNegativeNotification(RouteWizard.ErrorType error)
    {
        // A repeated error reuses the entry already showing that error, so duplicates in the list
        // produce one notification.
        RouteWizardNotifcation preExisting = negativePool.Find(n => n.OnScreen && n.errorType == error);
        if (preExisting != null) { return preExisting; }

        return negativePool.First(n => n.InUse == false);
    }
}
