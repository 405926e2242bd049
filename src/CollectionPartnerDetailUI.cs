/*
 * Adds no members; it takes all behavior from PartnerDetailUI unchanged.
 */
using UnityEngine;

public class CollectionPartnerDetailUI : PartnerDetailUI
{
}
